/*
 * Before this camera renders, clears depth and color to black, each only when its flag is set.
 */
using UnityEngine;

public class ForceClearFrameBuffer : MonoBehaviour {

	public bool m_Depth;
	public bool m_Color;

	void OnPreRender() 
	{
		GL.Clear( m_Depth, m_Color, Color.black );
	}
}
