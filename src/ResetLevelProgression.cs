using UnityEngine;

/// <summary>
/// Has no behaviour; attaching it to an object changes nothing.
/// </summary>
public class ResetLevelProgression : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}
