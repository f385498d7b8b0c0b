/*
 * Switches between the main, tutorial and character menus and drives GameResetter. StartGame
 * closes the calling menu, shows the game background and resets for a live run. ShowMainMenu shows
 * the main menu and resets in demo mode.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuManager : GameEngineMenuManager
{
    public GameObject background;
    public GameObject backgroundLabel;
    public MenuMain menuMain;
    public MenuTutorial menuTutorial;
    public MenuCharacter menuCharacter;
    public GameResetter gameResetter;

    public override void Awake()
    {
        base.Awake();
        if (background != null)
            background.SetActive(false);
    }

    public override void Start()
    {
        base.Start();
    }

    public void StartGame(GameEngineMenu caller)
    {
        if (background != null)
        {
            background.SetActive(true);
            if (backgroundLabel != null)
                backgroundLabel.gameObject.SetActive(true);

        }       
        // The caller's OnMenuClose runs before it is deactivated, so a Menu subclass still saves
        // its scroll positions.
        caller.OnMenuClose();
        caller.gameObject.SetActive(false);
        ShowMenu(null);        
        GameEngineSingleton<GameEngine>.Instance.location = "Game";

        // Set before Reset, because Reset reads demoMode to decide whether the stats are shown.
        gameResetter.demoMode = false;
        gameResetter.Reset();
    }

    public void ShowCharacterMenu()
    {
        ShowMenu(menuCharacter, true);
    }

    public void ShowMainMenu()
    {
        ShowMenu(menuMain, true);

        gameResetter.demoMode = true;
        gameResetter.Reset();
    }

    public void ShowTutorial()
    {
        ShowMenu(menuTutorial, true);
    }

    public void PlayButtonClickSound(AudioClip clip)
    {
        // A null clip falls back to ButtonClickSound, which this class inherits.
        if (clip == null)
            clip = ButtonClickSound;

        GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(clip);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (CurrentMenu != null)
            {

            }
        }
    }
}
