// Stand-in for the MegaFiers plugin: MegaModifiers, the modifier stack component, used only as a field type (MegaModContext in Misc.cs).
using UnityEngine;

public class MegaModifiers : MonoBehaviour
{
}
