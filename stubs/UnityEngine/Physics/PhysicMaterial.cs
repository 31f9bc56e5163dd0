// Stand-in for the Unity engine: PhysicMaterial, the friction and bounciness of a collider.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        internal static readonly PhysicMaterial s_Default = new PhysicMaterial("Default");

        public float dynamicFriction = 0.6f;
        public float bounciness;

        public PhysicMaterial(string name) { this.name = name; }
    }
}
