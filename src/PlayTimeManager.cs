using UnityEngine;

/// <summary>
/// Writes "Time: H:MM:SS" into the attached label, the time played on the profile loaded in
/// GameData.
/// </summary>
public class PlayTimeManager : MonoBehaviour
{
    [HideInInspector]
    public bool m_NeedsUpdating = true;

    void Update()
    {
        // Set externally to refresh the time once on the next frame.
        if(m_NeedsUpdating)
        {
            m_NeedsUpdating = false;

            UpdatePlayTime();
        }
    }

    public void UpdatePlayTime()
    {
        int wholeTime = (int)GameData.Instance.GetTimeSpent();
        // Hours are not wrapped, so 100 hours shows as "100:00:00".
        int hours = wholeTime / 3600;
        int mins = (wholeTime / 60) % 60;
        int secs = wholeTime % 60;

        // Example: 3725 seconds gives 1:02:05.
        string text = "Time: " + hours + TimeConstants.SEPARATOR;
        if(mins < 10)
        {
            text += TimeConstants.ZERO;
        }
        text += mins + TimeConstants.SEPARATOR;
        if(secs < 10)
        {
            text += TimeConstants.ZERO;
        }
        text += secs;

        GetComponent<UILabel>().text = text;
    }
}
