using UnityEngine;

public class ExitGUI : MonoBehaviour {
    public GameObject mainGUI;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Exit() {
        Destroy(mainGUI);
        // This panel is shown first. Quit follows one second later by Invoke.
        gameObject.SetActive(true);
        Invoke("Quit", 1.0f); 
    }

    void Quit() {
        Application.Quit();
    }
}
