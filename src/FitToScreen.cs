using UnityEngine;

public class FitToScreen : MonoBehaviour 
{
    private Vector3 m_InitialScale;
    private float m_InitialRatio;
    
    // For scaling up by the same proportions as the screen gets larger
    public float FitToScreenMultiplier
    {
        get
        {
            // For example, a 4:3 screen gives (4/3)/(16/9) = 0.75, shrinking the object by a
            // quarter. This is recomputed every frame, so aspect changes apply at once.
            float currentRatio = GameSettings.Instance.ScreenAspectRatio;
            
            return (currentRatio / m_InitialRatio);
        }
    }
    
    void Awake()
    {
        m_InitialScale = transform.localScale;
        m_InitialRatio = 16.0f/9.0f;
    }

    // Update is called once per frame
    void Update()
    {
        transform.localScale = m_InitialScale * FitToScreenMultiplier;
    }
}
