/*
 * Runs the in-game UI as a state machine over currentState. Update reads Escape, the options
 * sliders, the score and mouse swipes, while ChangeScreen and Back move between the in-game,
 * options, three level-select and win panels. Every move fades and scales panels with NGUI tweens
 * through Show, Hide and HideScaleDown. Entering options from GAME, or level select from the win
 * screen, pauses by zeroing Time.timeScale, which only Back from OPTIONS restores.
 */
using UnityEngine;

public class InGameUI : MonoBehaviour {
    public enum State {
        GAME,
        OPTIONS,
        LEVEL_SELECT_01,
        LEVEL_SELECT_02,
        LEVEL_SELECT_03,
        WIN_SCREEN,
        LOADING
    };
    public GameObject inGamePanel;
    public GameObject optionsPanel;
    public GameObject levelSelectPanel01;
    public GameObject levelSelectPanel02;
    public GameObject levelSelectPanel03;
    public GameObject levelBeatenPanel;
    public GameObject loadingPanel;
    public GameObject beatenLastStagePanel;
    public UILabel currentScore;
    public UILabel currentTime;
    public UILabel winScore;
    public UILabel winTime;
    public UISlider sfxSlider;
    public UISlider soundSlider;
    /// <summary>
    /// Duration in seconds of every Show, Hide and HideScaleDown tween, and the delay before
    /// ResetPanels after leaving options.
    /// </summary>
    public float transitionTime;
    public Score score;
    /// <summary>
    /// Enabled by ShowWinScreen; it must hold at least score.Star entries or the indexing there
    /// fails.
    /// </summary>
    public GameObject[] star;

    private bool hasWon;
    /// <summary>
    /// Screen x of the last left mouse press in a level-select state, compared on release to detect
    /// a swipe.
    /// </summary>
    private float pressX;
    // For Vibration Toggling
    private bool vibrate;
    TweenScale tweenScaleLevelSelect02;
    TweenScale tweenScaleLevelSelect03;

    UIButton b;
    public State currentState = State.GAME;
    /// <summary>
    /// Time.timeScale saved just before the UI pauses the game, written back by Back from OPTIONS.
    /// </summary>
    private float m_TimeScaleBuffer;

	// Use this for initialization
	void Start () {
        hasWon = false;
        pressX = 0;
        // Zero-duration tweens snap these panels to invisible; the in-game panel is left as
        // authored.
        TweenAlpha.Begin( optionsPanel, 0f, 0f );
        TweenAlpha.Begin( levelBeatenPanel, 0f, 0f );
        TweenAlpha.Begin( levelSelectPanel01, 0f, 0f );
        TweenAlpha.Begin( levelSelectPanel02, 0f, 0f );
        TweenAlpha.Begin( levelSelectPanel03, 0f, 0f );

        TweenScale.Begin( optionsPanel, 0f, Vector3.one * 0.8f );
        TweenScale.Begin( levelBeatenPanel, 0f, Vector3.one * 0.8f );
        // Unlike the options and win panels, the level-select panels shrink to 0.8 over one second
        // instead of snapping.
        TweenScale.Begin( levelSelectPanel01, 1f, Vector3.one * 0.8f );
        TweenScale.Begin( levelSelectPanel02, 1f, Vector3.one * 0.8f );
        TweenScale.Begin( levelSelectPanel03, 1f, Vector3.one * 0.8f );

        currentScore.text = score.collectedCoins + "/" + score.coinSum;
        currentTime.text = score.GetRemainingTime() + "/" + score.GetTimeGoal();
	}
	
	// Update is called once per frame
	void Update () {
        // Escape in GAME loads scene index 0; elsewhere it calls Back, which has no case for
        // WIN_SCREEN or LOADING.
        if( Input.GetKeyDown( KeyCode.Escape ) )
        {
            if( currentState == State.GAME )
            {
                LoadMainLevel();
            }
            else
            {
                Back();
            }
        }

        // While options are open the sliders apply every frame: the sound slider sets the global
        // listener volume, and the effects value is written to PlayerPrefs under _effect_volume.
        if (currentState == State.OPTIONS)
        {
            AudioListener.volume = soundSlider.sliderValue;

            PlayerPrefs.SetFloat("_effect_volume", sfxSlider.sliderValue);
        }

        if (currentState == State.GAME)
        {
            currentScore.text = score.collectedCoins + "/" + score.coinSum;
            currentTime.text = score.GetRemainingTime() + "/" + score.GetTimeGoal();

            // Under ten seconds the time label turns red and its TweenAlpha starts; this class
            // never reverts either.
            if (score.TimeLeft < 10.0f)
            {
                currentTime.color = Color.red;
                currentTime.GetComponent<TweenAlpha>().enabled = true;
            }
        }

        if ( currentState == State.LEVEL_SELECT_01 ||
             currentState == State.LEVEL_SELECT_02 ||
             currentState == State.LEVEL_SELECT_03 )
        {
            // On release, a move of more than 10 pixels left advances through ChangeScreen and
            // more than 10 right goes back one panel; e.g. press at 300, release at 280 gives -20
            // and advances. Moves within 10 either way, and a right swipe on panel 01, do nothing.
            if(Input.GetMouseButtonDown(0))
            {
                pressX = Input.mousePosition.x;
            }
            if(Input.GetMouseButtonUp(0))
            {
                if(Input.mousePosition.x - pressX < -10)
                {
                    // ChangeScreen has no LEVEL_SELECT_03 case, so a left swipe on the last panel
                    // is ignored.
                    ChangeScreen();
                }
                if(Input.mousePosition.x - pressX > 10)
                {
                    if (currentState == State.LEVEL_SELECT_02)
                    {
                        HideScaleDown( ref levelSelectPanel02 );
                        Show( ref levelSelectPanel01 );

                        currentState = State.LEVEL_SELECT_01;

                        TweenScale.Begin( levelSelectPanel03, 0f, Vector3.one * 0.8f );
                    }
                    else if (currentState == State.LEVEL_SELECT_03)
                    {
                        HideScaleDown( ref levelSelectPanel03 );
                        Show( ref levelSelectPanel02 );

                        currentState = State.LEVEL_SELECT_02;
                    }
                }
            }   
        }
	}

    void VibrateCheck()
    {
        // vibrate starts false and is not read from PlayerPrefs, so the first toggle always stores
        // 1.
        vibrate = !vibrate;

        if(vibrate)
        {
            PlayerPrefs.SetInt("_vibrate", 1);
        }
        else
        {
            PlayerPrefs.SetInt("_vibrate", 0);
        }
    }

    void LoadMainLevel()
    {
        Application.LoadLevelAsync(0);
    }

    void ChangeScreen()
    {
        // Advances one screen; LEVEL_SELECT_03 and LOADING have no case and leave the state
        // unchanged.
        switch( currentState )
        {
            case State.GAME:
                // Saving the scale before zeroing it lets Back from OPTIONS restore the game's
                // speed.
                m_TimeScaleBuffer = Time.timeScale;
                Time.timeScale = 0.0f;
                Hide( ref inGamePanel );
                Show( ref optionsPanel );
                currentState = State.OPTIONS;
                break;
            case State.OPTIONS:
                // Setting all three to 0.8 makes each grow into place from the same size when Show
                // tweens it to 1.
                levelSelectPanel01.transform.localScale = new Vector3( 0.8f, 0.8f, 0.8f );
                levelSelectPanel02.transform.localScale = new Vector3( 0.8f, 0.8f, 0.8f );
                levelSelectPanel03.transform.localScale = new Vector3( 0.8f, 0.8f, 0.8f );
                Hide( ref optionsPanel );
                Show( ref levelSelectPanel01 );
                currentState = State.LEVEL_SELECT_01;
                break;
            case State.LEVEL_SELECT_01:
                Hide( ref levelSelectPanel01 );
                Show( ref levelSelectPanel02 );
                currentState = State.LEVEL_SELECT_02;
                break;
            case State.LEVEL_SELECT_02:
                Hide( ref levelSelectPanel02 );
                Show( ref levelSelectPanel03 );
                currentState = State.LEVEL_SELECT_03;
                break;
            case State.WIN_SCREEN:
                m_TimeScaleBuffer = Time.timeScale;
                Time.timeScale = 0.0f;
                Hide( ref levelBeatenPanel );
                Show( ref levelSelectPanel01 );
                currentState = State.LEVEL_SELECT_01;
                break;
        }
    }
    void Back()
    {
        // Steps back one screen; GAME, WIN_SCREEN and LOADING have no case, so nothing happens
        // there.
        switch( currentState )
        {
            case State.LEVEL_SELECT_01:
                if( hasWon )
                {
                    Hide( ref levelSelectPanel01 );
                    Show( ref levelBeatenPanel );
                    currentState = State.WIN_SCREEN;
                }
                else
                {
                    HideScaleDown( ref levelSelectPanel01 );
                    Show( ref optionsPanel );
                    currentState = State.OPTIONS;
                }
                break;
            case State.LEVEL_SELECT_02:
                if( hasWon )
                {
                    Hide( ref levelSelectPanel02 );
                    Show( ref levelBeatenPanel );
                    currentState = State.WIN_SCREEN;
                }
                else
                {
                    HideScaleDown( ref levelSelectPanel02 );
                    Show( ref optionsPanel );
                    currentState = State.OPTIONS;
                }
                break;
            case State.LEVEL_SELECT_03:
                if( hasWon )
                {
                    Hide( ref levelSelectPanel03 );
                    Show( ref levelBeatenPanel );
                    currentState = State.WIN_SCREEN;
                }
                else
                {
                    HideScaleDown( ref levelSelectPanel03 );
                    Show( ref optionsPanel );
                    currentState = State.OPTIONS;
                }
                break;
            case State.OPTIONS:
                // Restored before Invoke because Invoke runs on scaled time and would not fire
                // while paused; currentState stays OPTIONS until ResetPanels sets GAME after
                // transitionTime.
                Time.timeScale = m_TimeScaleBuffer;
                HideScaleDown( ref optionsPanel );
                Show( ref inGamePanel );
                Invoke( "ResetPanels", transitionTime );
                break;
        }
    }

    void Show(ref GameObject go)
    {
        // Tweens from the panel's current scale and alpha up to full size and opacity over
        // transitionTime.
        TweenScale.Begin( go, transitionTime, Vector3.one );
        TweenAlpha.Begin( go, transitionTime, 1f );
    }

    void Hide(ref GameObject go)
    {
        TweenAlpha.Begin( go, transitionTime, 0f );
        TweenScale.Begin( go, transitionTime, Vector3.one * 1.2f );
    }

    void HideScaleDown(ref GameObject go)
    {
        // Unlike Hide, which grows the panel to 1.2, this shrinks it to 0.8, the size Show later
        // grows panels from.
        TweenAlpha.Begin( go, transitionTime, 0f );
        TweenScale.Begin( go, transitionTime, Vector3.one * 0.8f );
    }

    void ResetLevelPanel02()
    {
        
        TweenScale.Begin( levelSelectPanel02, 0f, Vector3.one * 0.8f );
        TweenScale.Begin( levelSelectPanel02, 0f, Vector3.one * 0.8f );
    }

    void ResetLevelPanel03()
    {
        TweenScale.Begin( levelSelectPanel03, 0f, Vector3.one * 0.8f );
        TweenScale.Begin( levelSelectPanel03, 0f, Vector3.one * 0.8f );
    }

    void ResetPanels() {
        // Puts the level-select and options panels back into the invisible 0.8 state Start sets,
        // then returns control to GAME.
        TweenAlpha.Begin( levelSelectPanel01, 0f, 0f );
        TweenScale.Begin( levelSelectPanel01, 0f, Vector3.one * 0.8f );
        TweenAlpha.Begin( levelSelectPanel02, 0f, 0f );
        TweenScale.Begin( levelSelectPanel02, 0f, Vector3.one * 0.8f );
        TweenAlpha.Begin( levelSelectPanel03, 0f, 0f );
        TweenScale.Begin( levelSelectPanel03, 0f, Vector3.one * 0.8f );
        TweenAlpha.Begin( optionsPanel, 0f, 0f );
        TweenScale.Begin( optionsPanel, 0f, Vector3.one * 0.8f );

        currentState = State.GAME;
    }

    public void ShowBeatenLastStageScreen()
    {
        Hide(ref inGamePanel);

        Show(ref beatenLastStagePanel);

        beatenLastStagePanel.audio.Play(1);
    }

    public void ShowWinScreen()
    {
        // hasWon routes later Back presses from level select to this screen.
        hasWon = true;
        currentState = State.WIN_SCREEN;
        winScore.text = score.collectedCoins + "/" + score.coinSum;
        // Four seconds are added to TimeLeft before the win time label is formatted, so it shows
        // the increased value.
        score.TimeLeft += 4.0f;
        winTime.text = score.GetRemainingTime() + "/" + score.GetTimeGoal();

        // Enables the first score.Star stars, e.g. Star 2 turns on star[0] and star[1].
        for(int i = 0; i < score.Star; ++i)
            star[i].SetActive(true);

        Hide(ref beatenLastStagePanel);
        Hide(ref inGamePanel);
        Show(ref levelBeatenPanel);

        levelBeatenPanel.audio.Play(1);
    }

    void LoadLevel()
    {
        Application.LoadLevelAsync(1);
    }

    public void Loading()
    {
        // With LOADING set, Update, ChangeScreen and Back match no case, so nothing tweens the
        // destroyed panels.
        currentState = State.LOADING;
        Destroy(levelSelectPanel01);
        Destroy(levelSelectPanel02);
        Destroy(levelSelectPanel03);
        Destroy(inGamePanel);
        Destroy(levelBeatenPanel);
        Destroy(optionsPanel);
        loadingPanel.SetActive(true);
    }

    void NextLevel()
    {
        // Same teardown as Loading, then asynchronously loads the next build index, e.g. from
        // scene 2 to 3.
        currentState = State.LOADING;
        Destroy(levelSelectPanel01);
        Destroy(levelSelectPanel02);
        Destroy(levelSelectPanel03);
        Destroy(inGamePanel);
        Destroy(levelBeatenPanel);
        Destroy(optionsPanel);
        loadingPanel.SetActive(true);
        Application.LoadLevelAsync(Application.loadedLevel + 1);
    }

    void Replay()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    void OnApplicationQuit() {
        PlayerPrefs.DeleteKey("_launched");
    }
}
