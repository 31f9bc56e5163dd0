// Stand-in for the FxPro plugin: FxPro, the post effect on the camera. Rendering is not done; it keeps its settings.
using UnityEngine;
using FxProNS;

public class FxPro : MonoBehaviour
{
    public EffectsQuality Quality = EffectsQuality.Normal;
    public DOFHelperParams DOFParams = new DOFHelperParams();
}
