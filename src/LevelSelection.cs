/*
 * Level-select handlers that load scenes by build index. Each LoadLevelNN method sends a "Loading"
 * message up the hierarchy and then starts an async load of index mapID+NN. Because Start
 * decrements mapID once, a mapID of 5 makes LoadLevel01 load index 5 and LoadLevel03 load index 7.
 * The handlers are private, so only Unity's name-based messaging reaches them.
 */
using UnityEngine;

public class LevelSelection : MonoBehaviour {
	/// <summary>
	/// Build index of the first level as set in the inspector; after Start it is one less, as a
	/// base for the offsets.
	/// </summary>
	public int mapID;
	
	
	// Use this for initialization
	void Start () {
		// Shifts the base so that LoadLevel01's offset of 1 lands on the configured index; a
		// handler that runs before Start loads one index higher.
		mapID--;
	}
	
	// Update is called once per frame
	void Update () {
	}
	void LoadLevel01(){
		// Sent to this object and its ancestors before the load starts; by default Unity logs an
		// error if no component receives it.
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+1);
     }
	void LoadLevel02(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+2);
     }
	void LoadLevel03(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+3);
     }
	void LoadLevel04(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+4);
     }
	void LoadLevel05(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+5);
     }
	void LoadLevel06(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+6);
     }
	void LoadLevel07(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+7);
     }
	void LoadLevel08(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+8);
     }
	void LoadLevel09(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+9);
     }
	void LoadLevel10(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+10);
     }
	void LoadLevel11(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+11);
     }
	void LoadLevel12(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+12);
     }
	void LoadLevel13(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID+13);
     }
	void LoadLevel14(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID + 14);
     }
	void LoadLevel15(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID + 15);
     }
	void LoadLevel16(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID + 16);
     }
	void LoadLevel17(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID + 17);
     }
	void LoadLevel18(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID + 18);
     }
	void LoadLevel19(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID + 19);
     }
	void LoadLevel20(){
		gameObject.SendMessageUpwards("Loading");
		Application.LoadLevelAsync(mapID + 20);
     }
}
