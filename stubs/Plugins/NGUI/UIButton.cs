// Stand-in for the NGUI plugin (2.x): UIButton. The scripts only hold one, so it has no members.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
