using UnityEngine;

/// <summary>
/// Being a struct, assignment copies it, but mod and go still refer to the same objects.
/// </summary>
public struct MegaModContext
{
	public	MegaBox3	bbox;
	public	Vector3		Offset;
	public	MegaModifiers mod;
	public  GameObject	go;
}

public struct MegaCloseFace
{
	public	int		face;
	public	float	dist;
}
