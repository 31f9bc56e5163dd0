/*
 * Shows a time in a label as minutes, seconds and milliseconds. The time is either the best time
 * stored for the current level or the time running in it. Start picks the source from m_TimeType,
 * and FixedUpdate reads it and rebuilds the text only when the value has changed.
 */
using UnityEngine;
using System.Text;

public class TimeManager : MonoBehaviour
{
    public enum TimeType
    {
        e_BestTime,
        e_CurrentLevelTime,
    }

    public TimeType m_TimeType;

    private LevelProgressionManager m_LevelProgressionManager;
    private GameData.LevelProgression m_LevelProgression;
    private StringBuilder m_StringBuilder;
    private UILabel m_Label;
    private float m_DisplayedTime;

	// Use this for initialization
	void Start ()
    {
        if(m_TimeType == TimeType.e_CurrentLevelTime)
        {
            m_LevelProgressionManager = FindObjectOfType<LevelProgressionManager>();
        }
        else
        {
            int worldNumber;
            int levelNumber;
            GameData.Instance.GetCurrentLevel(out worldNumber, out levelNumber);
            // The best time's source is looked up once at Start, for the level that GameData
            // reports as current.
            m_LevelProgression = GameData.Instance.GetLevelProgression(worldNumber, levelNumber);
        }

        // Capacity 9 fits "00:00:000", and the builder grows for longer text.
        m_StringBuilder = new StringBuilder(9);
        m_Label = GetComponent<UILabel>();
	}

    void FixedUpdate()
    {
        float time = 0.0f;

        switch(m_TimeType)
        {
        case TimeType.e_BestTime:
            time = m_LevelProgression.m_BestTime;
            break;
        case TimeType.e_CurrentLevelTime:
            time = m_LevelProgressionManager.TimeSpentInLevel;
            break;
        }

        // m_DisplayedTime starts at 0, so a time of exactly 0 never writes the label.
        if(m_DisplayedTime != time)
        {
            m_DisplayedTime = time;

            // Example: 62.5 s gives wholeTime 62, mins 1, secs 2 and msecs 500, shown as
            // "01:02:500".
            int wholeTime = (int)time;
            int mins = wholeTime / 60;
            int secs = wholeTime % 60;
            int msecs = (int)((time - wholeTime) * 1000.0f);

            if(m_StringBuilder != null)
            {
                m_StringBuilder.Length = 0;

                // Minutes are padded to at least two digits but not capped, so 100 minutes prints
                // as "100".
                if(mins < 10)
                {
                    m_StringBuilder.Append("0");
                }
                m_StringBuilder.Append(mins);
                m_StringBuilder.Append(":");

                if(secs < 10)
                {
                    m_StringBuilder.Append("0");
                }
                m_StringBuilder.Append(secs);
                m_StringBuilder.Append(":");

                // Pads milliseconds to three digits, so 5 becomes "005" and 50 becomes "050".
                if(msecs < 10)
                {
                    m_StringBuilder.Append("0");
                    m_StringBuilder.Append("0");
                }
                else if(msecs < 100)
                {
                    m_StringBuilder.Append("0");
                }
                m_StringBuilder.Append(msecs);

                m_Label.text = m_StringBuilder.ToString();
            }
        }
    }
}
