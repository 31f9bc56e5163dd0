/*
 * On Awake, instantiates the input prefab under this object unless a DefaultBindingManager already
 * exists in the scene.
 */
using UnityEngine;

public class InControlManager : MonoBehaviour
{
	public GameObject m_InControlPrefab = null;

	private void Awake ()
	{
		if( FindObjectOfType< DefaultBindingManager >() == null )
		{
			GameObject control = Instantiate( m_InControlPrefab ) as GameObject;
			control.transform.parent = transform;
		}
	}
}
