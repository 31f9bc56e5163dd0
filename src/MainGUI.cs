/*
 * Runs the level's start countdown and the delayed win screen. Start shows Ready and then Go for
 * one second each with sounds, then hides the countdown text. OnGUI scales the GUI to a 1024x768
 * layout. Once the static isWin flag is set, OnGUI calls Win, which stops the audio and, four
 * seconds later, freezes time and shows the win screen or the last-stage screen.
 */
using UnityEngine;
using System.Collections;

public class MainGUI : MonoBehaviour
{
	public InGameUI inGameUI;
	public AudioClip ready;
	public AudioClip go;
	public GUIStyle txtStyle;

	public Transform winningParticles;
	public Transform winningParticleLocation;

	public GameObject coloredDotsDestroy;

	public GameObject Text_Win, Text_Gameover, Text_CountDown;
	public static bool isWin = false;
	public static bool isGameover;

	private int timeleft;
	private GUIText countDown;

	// Use this for initialization
	void Start () 
	{
		countDown = Text_CountDown.GetComponent<GUIText>();
		StartCoroutine("CountDownFunction");
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnGUI()
	{
		GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,new Vector3(1f * Screen.width/1024,1f * Screen.height/768, 1)); 

		if(isWin)
		{
			Win();
		}

	}

	IEnumerator CountDownFunction()
	{
		countDown.text = "Ready";
		audio.PlayOneShot(ready);

		yield return new WaitForSeconds(1.0f);

		countDown.text = "Go";
		audio.PlayOneShot(go);

		yield return new WaitForSeconds(1.0f);

		Text_CountDown.SetActive(false);
	}



	void Win()
	{
		// Clearing the flag first means OnGUI calls Win once per win, so ShowWinScreen is
		// scheduled only once.
		isWin = false;
		audio.Stop();
		Invoke("ShowWinScreen", 4.0f);
	}

	void ShowWinScreen()
	{
		Time.timeScale = 0.0f;

		// The last scene in the build counts as beating the final stage.
		if(Application.loadedLevel == Application.levelCount - 1)
		{
			inGameUI.ShowBeatenLastStageScreen();
		}
		else
		{
			inGameUI.ShowWinScreen();
		}
	}

}
