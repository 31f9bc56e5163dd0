/*
 * Switches on when a chosen object enters this trigger and, unless m_StaysToggled is set, off when
 * it leaves. With no object assigned, it uses the HitBox under the scene object
 * "NewHeroCharacter", which must exist at Start. With m_UntoggleOnPlayerRespawn it also switches
 * off on player respawn, as Switch itself does.
 */
using UnityEngine;

public class TriggerSwitch : MonoBehaviour 
{
    public GameObject m_TriggeringObject;
    public bool m_StaysToggled;
	public bool m_UntoggleOnPlayerRespawn;
       
    private ColliderObjectsManager m_ColliderObjectsManager;
    private Switch m_Switch;

	// Use this for initialization
	void Start () 
    {
		m_Switch = GetComponent<Switch>();

        m_ColliderObjectsManager = ColliderObjectsManager.Instance;

        if (m_TriggeringObject == null)
        {
            m_TriggeringObject = GameObject.Find("NewHeroCharacter").GetComponentInChildren<HitBox>().gameObject;
        }

		if (m_UntoggleOnPlayerRespawn)
		{
			EventManager.Instance.RegisterListener(GameEventType.e_PlayerRespawn, RespawnEvent);
		}
	}
	
    private void OnTriggerEnter(Collider other)
    {
        // The null check covers objects that have no sibling Switch.
        if (m_Switch != null && other.gameObject == m_TriggeringObject)
        {
            m_Switch.SwitchOn();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!m_StaysToggled && m_Switch != null && other.gameObject == m_TriggeringObject)
        {
            m_Switch.SwitchOff();
        }
    }

	private void RespawnEvent(GameEventData data)
	{
		if (m_Switch != null)
		{
			m_Switch.SwitchOff();
		}
	}
}
