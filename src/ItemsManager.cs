using UnityEngine;

/// <summary>
/// Writes "Items: n" into the attached label, n being the clothing items of the profile loaded in
/// GameData.
/// </summary>
public class ItemsManager : MonoBehaviour
{
    [HideInInspector]
    public bool m_NeedsUpdating = true;

    void Update()
    {
        // Set externally to refresh the count once on the next frame.
        if(m_NeedsUpdating)
        {
            m_NeedsUpdating = false;

            UpdateItems();
        }
    }

    public void UpdateItems()
    {
        // The count includes the original clothing every profile starts with, one per clothing type.
        GetComponent<UILabel>().text = "Items: " + GameData.Instance.GetNumberOfItemsAcquired();
    }
}
