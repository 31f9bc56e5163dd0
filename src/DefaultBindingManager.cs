using UnityEngine;

/// <summary>
/// Sits on the InControl prefab that InControlManager spawns. It keeps that prefab alive across
/// scene loads, so the next scene's InControlManager finds it and spawns no second copy.
/// </summary>
public class DefaultBindingManager : MonoBehaviour
{
    void Start()
    {
        // A scene load spares whole root hierarchies only, so the prefab is first taken out from
        // under InControlManager's object, which belongs to the scene and goes with it.
        transform.parent = null;
        DontDestroyOnLoad(gameObject);
    }
}
