using UnityEngine;

public class LoadingScreenInput : SimpleCharacterInput
{
    // Use this for initialization
    void Start()
    {
        x = 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        // x is set back to 0.5 every frame, so any change made elsewhere lasts at most one frame.
        x = 0.5f;
    }
}
