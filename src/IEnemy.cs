/// <summary>
/// Enemy contract: kill outright, from below with a force, or from above by a hit box.
/// </summary>
public interface IEnemy
{
    void Kill();
    void KillFromBelow(float force);
    void KillFromAbove(HitBox other, UnityEngine.Collider me);
}
