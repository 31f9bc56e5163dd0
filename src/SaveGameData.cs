/*
 * Holds one profile's game progress for BinaryFormatter through ISerializable. GetObjectData
 * stores each field under a key equal to its name, and the deserialization constructor reads the
 * same keys back, so the two lists must match. All collection elements are int, string or
 * GameData.LevelProgression, which the binder in SaveLoadGameData accepts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class SaveGameData : ISerializable
{
    public List<int> m_UnlockedAbilities;
    public int m_PlayerMaxHealth;
    public uint m_NumberOfCoins;
    public uint m_TotalNumberOfCoinsCollected;
    public Dictionary<int, List<int>> m_LevelsUnlocked;
    public Dictionary<int, List<int>> m_LevelsBeaten;
    public int[] m_CurrentLevel;
    public List<int> m_ComicPagesUnlocked;
    public int m_LastPageRead;

    public Dictionary<string, List<string>> m_ClothingUnlocked;
    public Dictionary<string, string> m_ClothingWorn;
    public List<string> m_ColorSchemesUnlocked;
    public string m_SchemeOfOriginalClothing;

    public float m_TimeSpent;

    public Dictionary<int, Dictionary<int, GameData.LevelProgression>> m_LevelProgressions;

    /// <summary>
    /// Leaves every collection null and every number zero. SaveLoadGameData.Load returns such an
    /// object when no save file exists, so readers must handle null collections.
    /// </summary>
    public SaveGameData() {}

    /// <summary>
    /// SerializationInfo.GetValue throws a SerializationException for a missing key, so adding a
    /// field here makes files written without it fail to load.
    /// </summary>
    public SaveGameData(SerializationInfo info, StreamingContext ctxt)
    {
        m_UnlockedAbilities = (List<int>)info.GetValue("m_UnlockedAbilities", typeof(List<int>));
        m_PlayerMaxHealth = (int)info.GetValue("m_PlayerMaxHealth", typeof(int));
        m_NumberOfCoins = (uint)info.GetValue("m_NumberOfCoins", typeof(uint));
        m_TotalNumberOfCoinsCollected = (uint)info.GetValue("m_TotalNumberOfCoinsCollected", typeof(uint));
        m_LevelsUnlocked = (Dictionary<int, List<int>>)info.GetValue("m_LevelsUnlocked", typeof(Dictionary<int, List<int>>));
        m_LevelsBeaten = (Dictionary<int, List<int>>)info.GetValue("m_LevelsBeaten", typeof(Dictionary<int, List<int>>));
        m_CurrentLevel = (int[])info.GetValue("m_CurrentLevel", typeof(int[]));
        m_ComicPagesUnlocked = (List<int>)info.GetValue("m_ComicPagesUnlocked", typeof(List<int>));
        m_LastPageRead = (int)info.GetValue("m_LastPageRead", typeof(int));

        m_ClothingUnlocked = (Dictionary<string, List<string>>)info.GetValue("m_ClothingUnlocked", typeof(Dictionary<string, List<string>>));
        m_ClothingWorn = (Dictionary<string, string>)info.GetValue("m_ClothingWorn", typeof(Dictionary<string, string>));
        m_ColorSchemesUnlocked = (List<string>)info.GetValue("m_ColorSchemesUnlocked", typeof(List<string>));
        m_SchemeOfOriginalClothing = (string)info.GetValue("m_SchemeOfOriginalClothing", typeof(string));

        m_TimeSpent = (float)info.GetValue("m_TimeSpent", typeof(float));

        // GameData.LevelProgression lives in this assembly, so the binder accepts it, and the
        // formatter also requires it to be serializable.
        m_LevelProgressions = (Dictionary<int, Dictionary<int, GameData.LevelProgression>>)info.GetValue("m_LevelProgressions", typeof(Dictionary<int, Dictionary<int, GameData.LevelProgression>>));
    }

    /// <summary>
    /// These key strings are the file format, and renaming one here or in the constructor breaks
    /// loading of existing saves.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("m_UnlockedAbilities", m_UnlockedAbilities);
        info.AddValue("m_PlayerMaxHealth", m_PlayerMaxHealth);
        info.AddValue("m_NumberOfCoins", m_NumberOfCoins);
        info.AddValue("m_TotalNumberOfCoinsCollected", m_TotalNumberOfCoinsCollected);
        info.AddValue("m_LevelsUnlocked", m_LevelsUnlocked);
        info.AddValue("m_LevelsBeaten", m_LevelsBeaten);
        info.AddValue("m_CurrentLevel", m_CurrentLevel);
        info.AddValue("m_ComicPagesUnlocked", m_ComicPagesUnlocked);
        info.AddValue("m_LastPageRead", m_LastPageRead);

        info.AddValue("m_ClothingUnlocked", m_ClothingUnlocked);
        info.AddValue("m_ClothingWorn", m_ClothingWorn);
        info.AddValue("m_ColorSchemesUnlocked", m_ColorSchemesUnlocked);
        info.AddValue("m_SchemeOfOriginalClothing", m_SchemeOfOriginalClothing);

        info.AddValue("m_TimeSpent", m_TimeSpent);

        info.AddValue("m_LevelProgressions", m_LevelProgressions);
    }
}
