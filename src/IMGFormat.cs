/*
 * Image file formats to choose from: TGA or JPG.
 */
using UnityEngine;

public enum IMGFormat {
	Tga,
	Jpg
};
