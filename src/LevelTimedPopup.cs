using UnityEngine;

/// <summary>
/// Causes a popup to open a while after beating a level
/// </summary>
public class LevelTimedPopup : MonoBehaviour
{
    public float m_TimeBeforePopup = 5.0f;
    private bool m_Open;

    private WorldMapPopup m_Popup;
    private float m_PopupTimer;
    private int m_PreviousLevelNumber;
    private int m_PreviousWorldNumber;
    
    // Use this for initialization:
    void Start()
    {
        UIManager.Instance.AddLevelTimedPopup(this);

        // The countdown starts full, at 5 s by default.
        m_PopupTimer = m_TimeBeforePopup;

        m_Popup = GetComponent<WorldMapPopup>();
    }
    
    // Update is called once per frame
    void Update()
    {
        CheckOpen();
    }

    // Checks to see if this popup should be opened
    private void CheckOpen()
    {
        int worldNumber = 0;
        int levelNumber = 0;

        // Check the current world/level number
        GameData.Instance.GetCurrentLevel(out worldNumber, out levelNumber);
        
        // Check to see if the level has been beaten (so it doesnt go up immediately)
        // And check to see if the level hasnt changed since this has started
        if(!m_Open && GameData.Instance.IsLevelBeaten(worldNumber, levelNumber) &&
          levelNumber != 0 &&
          worldNumber == m_PreviousWorldNumber && levelNumber == m_PreviousLevelNumber)
        {
            m_PopupTimer -= Time.deltaTime;
            
            // If the level has been beaten for long enough
            if(m_PopupTimer <= 0.0f)
            {
                // Once open, m_Open stops the countdown, and the popup stays open until the level
                // changes.
                m_Open = true;
                m_Popup.SetOpen(m_Open);
            }
        }
        
        // If this is the world map or the level has changed
        if(levelNumber == 0 || worldNumber != m_PreviousWorldNumber || levelNumber != m_PreviousLevelNumber)
        {
            m_Open = false;
            m_Popup.SetOpen(m_Open);
            m_PopupTimer = m_TimeBeforePopup;
        }
        
        m_PreviousWorldNumber = worldNumber;
        m_PreviousLevelNumber = levelNumber;
    }
    
    // Manually set open/close state of this popup
    public void SetOpen(bool isOpen)
    {
        m_Open = isOpen;
        m_Popup.SetOpen(isOpen);
        // The timer also refills here, so closing while still on a beaten level starts a new
        // countdown and reopens it later.
        m_PopupTimer = m_TimeBeforePopup;
    }
}
