/*
 * Shows a collectable's price as a label and, each frame once SetItem has supplied the item,
 * places the label over that item's object and shifts it by m_Offset.
 */
using UnityEngine;

public class ItemPriceLabel : MonoBehaviour
{
    private Collectable m_Item;
    private string m_Price;
    public Vector3 m_Offset;

    // Update is called once per frame
    void Update()
    {
        if(m_Item != null)
        {
            NGUIPosition.RepositionNGUIWidgetOverGameObject(gameObject, m_Item.gameObject);
            transform.localPosition += m_Offset;
        }   
    }
    
    public void SetItem(Collectable collectable)
    {
        m_Item = collectable;
        m_Price = "$ " + collectable.m_CollectableInfo.m_Price;
        GetComponent<UILabel>().text = m_Price;
        transform.localScale = new Vector3(36,36,1); 
    }
}
