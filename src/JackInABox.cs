/*
 * Deactivates its own object once m_Controller reports that it has been killed.
 */
using UnityEngine;

public class JackInABox : MonoBehaviour 
{
    public EnemyBounceAndFall m_Controller;
	
	void Update () 
	{
	    if (m_Controller.HasBeenKilled)
	    {
	        this.gameObject.SetActive(false);
	    }
	}
}
