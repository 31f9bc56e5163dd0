// Stand-in for the FxPro plugin: DOFHelperParams, the depth-of-field settings held by FxPro.DOFParams.
// A class, so FxPro.DOFParams.DOFBlurSize can be set in place.
namespace FxProNS
{
    [System.Serializable]
    public class DOFHelperParams
    {
        public float DOFBlurSize = 1f;
    }
}
