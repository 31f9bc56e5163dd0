/*
 * Starts playing the movie texture set as this renderer's main texture; the cast fails if the
 * texture is of another type.
 */
using UnityEngine;

public class PlayMovieTexture : MonoBehaviour {
	
	
	void Start () {
		MovieTexture movie = (MovieTexture) GetComponent<Renderer>().material.mainTexture;
		movie.Play();
	}
}
