/*
 * Main menu. When shown, it makes sure the background music plays at full volume, applies the
 * colour adjuster and shows the title counter. On Play it opens the tutorial if one is still
 * needed. Otherwise it lowers the music and starts an Endless game through MenuManager. Each frame
 * it moves the title counter toward 100 and quits the app on Escape.
 */
using UnityEngine;

public class MenuMain : GameEngineMenu 
{
    private MenuManager menuManager;
    public GameEngineMoreGamesMenu menuMoreGames;
    public MenuOptions menuOptions;
    public GameResetter gameResetter;
    public UnityEngine.UI.Text textNr;
   
    public AudioClip clipClick;

    public GameObject buttonMoreGames;

    public override void Awake()
    {
        base.Awake();
        menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
        // The engine singleton is set up here, before buildConfiguration is read on the next line.
        GameEngineSingleton<GameEngine>.Initialize();

        // The more-games button is hidden when the build does not support it or the device is
        // Android TV.
        if (!GameEngine.buildConfiguration.moreGamesSupported || GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
            buttonMoreGames.gameObject.SetActive(false);
    }

    public override void OnMenuShow()
    {
        if (!GameEngineSingleton<GameEngineAudio>.Instance.IsBackgroundMusicPlaying())
            GameEngineSingleton<GameEngineAudio>.Instance.PlayBackgroundMusic();
        GameEngineSingleton<GameEngineAudio>.Instance.SetBackGroundMusicVolume(1.0f);

        base.OnMenuShow();
        ColorAdjuster myColorAdjuster = GetComponent<ColorAdjuster>();
        myColorAdjuster.AdjustMenuColors(gameObject);
        textNr.text = gameResetter.titleTurnCount.ToString();
    }

	public void PlayClicked()
	{
        // The mode is set before the tutorial check, so it holds on both paths.
        gameResetter.gameMode = GameMode.Endless;
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		// The games-played count goes up on every Play press, including presses that open the
		// tutorial.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.addInt(Defs.keyGamesPlayed, 1);
		// With no stored value this is true, so the tutorial is shown.
		bool needTutorial = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool(Defs.keyNeedTutorial, true);
		if (needTutorial)
		{
			menuManager.ShowTutorial();
		}
		else
		{
		    GameEngineSingleton<GameEngineAudio>.Instance.SetBackGroundMusicVolume(Defs.BACKGROUND_MUSIC_VOLUME);
            menuManager.StartGame(this);
		}
	}

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
        // The counter rises by 3 per frame until it reaches 100, and the text is refreshed each
        // time.
        if (gameResetter.titleTurnCount < 100)
        {
            gameResetter.IncreaseTitleTurnCount();
            textNr.text = gameResetter.titleTurnCount.ToString();
        }
    }

    public void MoreGamesClicked()
    {
        menuManager.PushMenu(menuMoreGames);
    }

	public void OptionsClicked()
	{
	    GameEngineSingleton<GameEngineAudio>.Instance.Click();
		menuManager.ShowMenu(menuOptions, true);
	}

    private void SetDifficultyButtonSprite()
    {
    }

    public void DifficultyClicked()
    {
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
    }
}
