// Stand-in for the KGF (KOLMICH Game Framework) plugin: KGFUtility.
using UnityEngine;

public static class KGFUtility
{
    // Sets the local scale of the transform and of every transform below it to the same value.
    public static void SetScaleRecursively(Transform theTransform, Vector3 theScale)
    {
        theTransform.localScale = theScale;
        foreach (Transform aChild in theTransform)
        {
            SetScaleRecursively(aChild, theScale);
        }
    }
}
