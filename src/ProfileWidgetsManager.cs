/*
 * On the first Update, builds three profile slots stacked vertically under this object. Existing
 * profiles get a filled widget, and any slots left over get a new-profile widget. Each slot's
 * button is chained up and down to its neighbours and points left to the Delete button. The first
 * slot becomes the default profile button and Delete's right neighbour.
 */
using UnityEngine;

public class ProfileWidgetsManager : MonoBehaviour
{
	public GameObject m_ExistingProfilePrefab = null;
	public GameObject m_NewProfileWidget = null;
	public int m_StartX = 10000;
	public int m_StartY = 145;
	public int m_OffsetY = -145;
	public float m_Scale = 500.0f;
	private bool m_NeedsUpdating = true;
	private Button m_DeleteButton = null;
	private Button m_PreviousButton = null;

	void Start ()
	{
		// Needs a scene object named DeleteButton that has a Button.
		m_DeleteButton = GameObject.Find( "DeleteButton" ).GetComponent< Button >();
	}

	void Update ()
	{
		if( m_NeedsUpdating )
		{
			m_NeedsUpdating = false;

			GameObject newProfile = null;
			// Always three slots: profiles past the third get no widget, and with none, all three
			// are new-profile widgets.
			for( int i=0; i<3; i++ )
			{
				if( i < ProfileManager.Instance.ProfileNames.Count )
				{
					// Loads each profile into the shared GameData so its widget can read it.
					GameData.Instance.LoadData( ProfileManager.Instance.ProfileNames[ i ] );

					newProfile = Instantiate( m_ExistingProfilePrefab ) as GameObject;
					newProfile.GetComponentInChildren< ProfileWidget >().UpdateData();
				}
				else
				{
					newProfile = Instantiate( m_NewProfileWidget ) as GameObject;
				}

				Button button = newProfile.GetComponentInChildren< Button >();
				// The first slot has nothing above, because m_PreviousButton starts as null.
				button.m_ButtonAbove = m_PreviousButton;
				button.m_ButtonLeft = m_DeleteButton;
				if( m_PreviousButton != null )
				{
					m_PreviousButton.m_ButtonBelow = button;
				}
				m_PreviousButton = button;
				
				if( i == 0 )
				{
					UIManager.Instance.DefaultProfileButton = button;
					m_DeleteButton.m_ButtonRight = button;
				}
				
				newProfile.transform.parent = transform;
				newProfile.transform.localRotation = Quaternion.identity;
				// Slots go down by m_OffsetY from m_StartY, so the defaults put them at y 145, 0
				// and -145.
				newProfile.transform.localPosition = new Vector3( m_StartX, m_StartY + i * m_OffsetY, 0.0f );
				newProfile.transform.localScale = Vector3.one * m_Scale;
			}

			// The profile being played is loaded back, so selecting or leaving it keeps its own
			// progress.
			if( ProfileManager.Instance.CurrentProfile != string.Empty )
			{
				GameData.Instance.LoadData( ProfileManager.Instance.CurrentProfile );
			}
		}
	}
}
