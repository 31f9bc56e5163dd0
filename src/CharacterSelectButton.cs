using UnityEngine;

public class CharacterSelectButton : MonoBehaviour {
    public GameObject target;
    public string functionName;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnClick() {
        // Only the item within 50 units of its parent's center forwards the click.
        if(Mathf.Abs(transform.localPosition.x + transform.parent.localPosition.x) < 50.0f)
            target.SendMessage(functionName);
    }
}
