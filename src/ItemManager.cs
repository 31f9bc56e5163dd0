using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The row of collected items on the level summary: one sprite for each item collected in the
/// current level, drawn with the sprite named after the item's texture (e.g. "DoubleJump",
/// "HatRed", "BlueClown").
/// </summary>
public class ItemManager : MonoBehaviour
{
    // A prefab with a UISprite, one made per item.
    public GameObject m_ItemPrefab = null;
    public int m_StartX = 0;
    public int m_StartY = 0;
    public int m_OffsetX = 100;

    private List<GameObject> m_Items = new List<GameObject>();

    /// <summary>
    /// Rebuilds the row from the saved progression of the current level, so it must run after the
    /// level progression has been saved. Items collected in earlier attempts are listed as well.
    /// </summary>
    public void ResetList()
    {
        // The sprites of an earlier list go first.
        foreach (GameObject item in m_Items)
        {
            Destroy(item);
        }
        m_Items.Clear();

        int worldNumber;
        int levelNumber;
        GameData.Instance.GetCurrentLevel(out worldNumber, out levelNumber);
        List<CollectableInfo> itemsCollected = GameData.Instance.GetLevelProgression(worldNumber, levelNumber).m_ItemsCollected;

        // Items go left to right in the order they were collected, m_OffsetX apart from m_StartX.
        for (int i = 0; i < itemsCollected.Count; i++)
        {
            GameObject itemObj = Instantiate(m_ItemPrefab) as GameObject;
            itemObj.transform.parent = transform;
            itemObj.transform.localPosition = new Vector3(m_StartX + i * m_OffsetX, m_StartY, 0.0f);
            itemObj.transform.localRotation = Quaternion.identity;
            itemObj.transform.localScale = Vector3.one;

            UISprite sprite = itemObj.GetComponent<UISprite>();
            sprite.spriteName = itemsCollected[i].m_TextureName;
            // The size comes from the sprite in the atlas.
            sprite.MakePixelPerfect();

            m_Items.Add(itemObj);
        }
    }
}
