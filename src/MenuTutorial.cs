using UnityEngine;

/// <summary>
/// First Play: a slower run that turns by itself at three corners, then the real run starts.
/// </summary>
public class MenuTutorial : Menu
{
    private static readonly string[] hints = { "Tap at a corner to turn", "Two more corners", "One more corner", "Get ready!" };
    private MenuManager menuManager;
    public GameResetter gameResetter;
    public UnityEngine.UI.Text textHint;

    public override void Awake()
    {
        base.Awake();
        menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
    }

    public override void OnMenuShow()
    {
        base.OnMenuShow();
        GetComponent<ColorAdjuster>().AdjustMenuColors(gameObject);
        gameResetter.ResetForTutorial();
        // The demo run turned footsteps and trails off; RunnerMaster turns them back on.
        gameResetter.mustResetFootSteps = true;
        textHint.text = hints[(int)gameResetter.tutorialStep];
    }

    /// <summary>
    /// RunnerMaster calls this at every corner, in every mode; only the tutorial counts them.
    /// </summary>
    public void OnTurnInvoked()
    {
        if (!gameResetter.isTutorial || gameResetter.tutorialCompleted)
            return;
        gameResetter.tutorialStep++;
        textHint.text = hints[(int)gameResetter.tutorialStep];
        if (gameResetter.tutorialStep == TutorialStep.ThirdTurn)
            gameResetter.tutorialCompleted = true;
    }

    /// <summary>
    /// The real run starts on the frame after the third corner, not in the middle of the runner's
    /// move.
    /// </summary>
    void Update()
    {
        if (gameResetter.isTutorial && gameResetter.tutorialCompleted)
        {
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool(Defs.keyNeedTutorial, false);
            GameEngineSingleton<GameEngineAudio>.Instance.SetBackGroundMusicVolume(Defs.BACKGROUND_MUSIC_VOLUME);
            menuManager.StartGame(this);
        }
    }
}
