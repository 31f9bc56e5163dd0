/*
 * A platform that, after running the base platform action, kills the character: the older
 * controller is sent a Die message that needs no receiver, and the newer one's cached
 * NewSimpleHealth dies.
 */
using UnityEngine;

public class KillBox : Platform
{
    protected override void DoAction(RaycastCollider collider, RaycastCharacterController character)
    {
        base.DoAction(collider, character);
        character.SendMessage("Die", SendMessageOptions.DontRequireReceiver);
    }

    protected override void DoAction(RaycastCollider collider, NewRaycastCharacterController character)
    {
        base.DoAction(collider, character);
        NewSimpleHealth health  = character.ComponentCache.RetrieveComponent<NewSimpleHealth>();
        if (health != null)
        {
            health.Die();
        }
    }
}
