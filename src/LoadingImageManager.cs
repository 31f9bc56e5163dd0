/*
 * Picks a random sprite from m_LoadingImages at start and makes it pixel-perfect. The upper bound
 * is exclusive, so any entry can be chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingImageManager : MonoBehaviour
{
	public List< string > m_LoadingImages;

	void Start ()
	{
		GetComponent< UISprite >().spriteName = m_LoadingImages[ Random.Range( 0, m_LoadingImages.Count ) ];
		GetComponent< UISprite >().MakePixelPerfect();
	}
}
