// Stand-in for the Unity engine: the UnityEngine.Events namespace, which HitBox imports.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
