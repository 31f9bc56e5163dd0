/*
 * Lazily created plain singleton that loads a level in two stages. LoadLevel clears level progress
 * and unlocked abilities, starts loading the LoadingScreen scene and stores the target name.
 * LoadingScreenManager.Start then calls StartLoadingLevel, which loads the target asynchronously
 * with scene activation held back until EnableSwitchingToScene(true). Progress returns 0 until
 * that load exists.
 */
using UnityEngine;

public class LoadingLevelManager
{
	private static LoadingLevelManager s_Instance = null;
	private AsyncOperation m_LoadingOperation = null;
	private string m_LevelToLoad = string.Empty;

	private LoadingLevelManager()
	{
	}

	public static LoadingLevelManager Instance
	{
	    get
		{
	        if(s_Instance == null)
			{
	            s_Instance = new LoadingLevelManager();
	        }
	        return s_Instance;
	    }
	}
	
	public float Progress
	{
		get
		{
			if( m_LoadingOperation != null )
			{
				return m_LoadingOperation.progress;
			}
			return 0.0f;
		}
	}

	public void LoadLevel( string levelName )
	{
		if( LevelProgressionManager.Instance != null )
		{
			LevelProgressionManager.Instance.EraseLevelProgresion();
		}

		GameData.Instance.ResetUnlockedAbilities();
		
		Application.LoadLevelAsync( "LoadingScreen" );

		// The name is read later, when the loading screen's Start calls StartLoadingLevel.
		m_LevelToLoad = levelName;
	}

	public void StartLoadingLevel()
	{
		// With no stored target, nothing loads, and EnableSwitchingToScene has no operation to
		// change.
		if( m_LevelToLoad != string.Empty )
		{
			m_LoadingOperation = Application.LoadLevelAsync( m_LevelToLoad );
			EnableSwitchingToScene( false );
		}
	}

	public void EnableSwitchingToScene( bool enableSwitchingToScene )
	{
		if( m_LoadingOperation != null )
		{
			// While this is false, Unity keeps the loaded scene inactive and its progress stops at
			// 0.9.
			m_LoadingOperation.allowSceneActivation = enableSwitchingToScene;
		}
	}
}
