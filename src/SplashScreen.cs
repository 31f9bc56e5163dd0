using UnityEngine;

public class SplashScreen : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Removes itself when the scene loads more than 5 seconds after the application started.
		if(Time.realtimeSinceStartup > 5.0f)
		{
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void ShowMainMenu()
	{
		Destroy(gameObject);
	}
}
