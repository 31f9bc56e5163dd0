using UnityEngine;

/// <summary>
/// Marks the object of a mini boss introduction. IntroductionSwitch looks it up on the same object;
/// nothing is read from it yet.
/// </summary>
public class MiniBossIntroduction : MonoBehaviour
{
}
