using UnityEngine;

/// <summary>
/// Writes "Money: n" into the attached label, n being the coins the profile loaded in GameData has
/// left to spend.
/// </summary>
public class MoneyManager : MonoBehaviour
{
    [HideInInspector]
    public bool m_NeedsUpdating = true;

    void Update()
    {
        // Set externally to refresh the amount once on the next frame.
        if(m_NeedsUpdating)
        {
            m_NeedsUpdating = false;

            UpdateMoney();
        }
    }

    public void UpdateMoney()
    {
        // Coins spent in the store are gone from this figure; the total ever collected is not shown.
        GetComponent<UILabel>().text = "Money: " + GameData.Instance.NumberOfCoins;
    }
}
