/*
 * Each frame, writes the world number, world name and level into the UILabel on this object. For
 * example, world 2, level 3 gives "2", then the second name, then "- 3".
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldNameManager : MonoBehaviour
{
	public List<string> m_WorldNames = null;

	void Update ()
	{
		int world = 0;
		int level = 0;
		GameData.Instance.GetCurrentLevel( out world, out level );
		
		string name = string.Empty;
		// World 0, or a world past the end of the list, leaves out the world part, so world 0,
		// level 3 gives " - 3".
		if( world != 0 && world <= m_WorldNames.Count )
		{
			name = world + " " + m_WorldNames[ world - 1 ];
		}

		if( level != 0 )
		{
			name += " - " + level;
		}

		GetComponent< UILabel >().text = name;
	}
}
