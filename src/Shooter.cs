/*
 * Spawns a projectilePrefab copy here every 3 seconds, the first after 3.
 */
using UnityEngine;

public class Shooter : MonoBehaviour 
{
	public GameObject projectilePrefab;
	
	private void Start() 
	{
		InvokeRepeating("LaunchProjectile", 3f, 3f);
	}
	
	void LaunchProjectile() 
	{
		Instantiate(projectilePrefab, transform.position, Quaternion.identity);
	}
}
