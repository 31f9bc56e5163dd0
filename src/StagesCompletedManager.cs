/*
 * Shows "Stages: beaten / total" in a label, building it on the first Update and again whenever
 * m_NeedsUpdating is set.
 */
using UnityEngine;

public class StagesCompletedManager : MonoBehaviour
{
    [HideInInspector]
    public bool m_NeedsUpdating = true;

    public int m_TotalNumberOfLevels = 40;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(m_NeedsUpdating)
        {
            m_NeedsUpdating = false;
            UpdateStages();
        }
	}

    public void UpdateStages()
    {
        // Example: 12 levels beaten out of 40 gives "Stages: 12 / 40".
        GetComponent<UILabel>().text = "Stages: " + GameData.Instance.GetNumberOfLevelsBeaten() + " / " + m_TotalNumberOfLevels;
    }
}
