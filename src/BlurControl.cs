/*
 * Drives a shader float named _blurSizeXY on this object's material from the Up and Down buttons,
 * and shows the current value on screen.
 */
using UnityEngine;

public class BlurControl : MonoBehaviour {

	private float value;

	void Start () {
		value = 0;
		//Set a blur
		transform.renderer.material.SetFloat("_blurSizeXY",value);
	}

	void Update () {
		if(Input.GetButton("Up"))
		{
			// Adds one unit per second while held, capped at 20.
			value+=Time.deltaTime;
			
			if(value>20)value=20;
			transform.renderer.material.SetFloat("_blurSizeXY",value);
		}
		else if(Input.GetButton("Down"))
		{
			value-=Time.deltaTime;
			value = value % 20.0f;
			if(value<0)value=0;
			transform.renderer.material.SetFloat("_blurSizeXY",value);
		}
	}

	void OnGUI()
	{
		GUI.TextArea(new Rect(10, 10, 200, 50), "Press the 'Up' and 'Down' arrows \nto interact with the blur plane" + "\nCurrent value: " + value);
	}
}
