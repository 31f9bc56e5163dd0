/*
 * Moves along x by speed per second and is destroyed once past minX or on any trigger contact.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	
	public float speed = -4;
	
	public float minX = -50;
	
	void Update () {
		transform.Translate(speed * Time.deltaTime, 0, 0);
		
		if (transform.position.x < minX) {
			Destroy(this.gameObject);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		HitBox health = other.gameObject.GetComponent<HitBox>();
		
		if (health != null) {
            // Direction is 1 when the projectile lies to the right of the target, -1 when left.
            health.Damage(1, Mathf.Sign(transform.position.x - other.transform.position.x));
		}
		
        Destroy(this.gameObject);
	}
}
