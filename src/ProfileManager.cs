/*
 * Keeps the profile names and the active profile in a lazily created singleton whose constructor
 * loads the names from disk. Selecting a profile saves the previous profile's GameData, then loads
 * the new one and saves it at once. Deleting a profile removes both its name and its GameData. The
 * name list is written back only when SaveData is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfileManager
{
    private static ProfileManager s_Instance = null;

    private List<string> m_ProfileNames = new List<string>();
    private string m_CurrentProfile = string.Empty;

    public ProfileManager()
    {
        LoadData();
    }

    public static ProfileManager Instance
    {
        get
        {
            if(s_Instance == null)
            {
                s_Instance = new ProfileManager();
            }        

            return s_Instance;
        }
    }

    public List<string> ProfileNames
    {
        get{ return m_ProfileNames; }
    }

    public string CurrentProfile
    {
        get{ return m_CurrentProfile; }
    }

    /// <summary>
    /// Duplicate names are ignored.
    /// </summary>
    public void CreateProfile(string profileName)
    {
        if(!m_ProfileNames.Contains(profileName))
        {
            m_ProfileNames.Add(profileName);
        }
    }

    public void DeleteProfile(string profileName)
    {
        if(m_ProfileNames.Contains(profileName))
        {
            GameData.Instance.DeleteData(profileName);
            m_ProfileNames.Remove(profileName);
            // The current profile is cleared even when a different profile was deleted.
            m_CurrentProfile = string.Empty;

            foreach(string profile in m_ProfileNames)
            {
                Debug.Log(profile);
            }
        }
    }

    public void SelectProfile(string profileName)
    {
        // Re-selecting the active profile or naming an unknown one does nothing.
        if(profileName != m_CurrentProfile && m_ProfileNames.Contains(profileName))
        {
            // An empty string means no profile is active, so there is nothing to save.
            if(m_CurrentProfile != string.Empty)
            {
                GameData.Instance.SaveData(m_CurrentProfile);
            }

            m_CurrentProfile = profileName;
            GameData.Instance.LoadData(m_CurrentProfile);
            GameData.Instance.m_ProfileName = m_CurrentProfile;
            GameData.Instance.SaveData(m_CurrentProfile);
        }
    }

    public void SaveData()
    {
        SaveProfileData data = new SaveProfileData();
        // Stores the live list, not a copy.
        data.m_ProfileNames = m_ProfileNames;

        SaveLoadProfileData.Save(data);
    }

    public void LoadData()
    {
        SaveProfileData data = new SaveProfileData();

        SaveLoadProfileData.Load(out data);

        // If the file is missing or holds no names, the list currently in memory is kept.
        if(data.m_ProfileNames != null)
        {
            m_ProfileNames = data.m_ProfileNames;
        }
    }
}
