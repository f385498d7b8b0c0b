/*
 * When shown, reads the stored best from the shared storage plist, replaces it if this run's
 * static score beats it, and writes both counts into the two labels. It then hands that best to
 * CharacterManager for unlocks and achievements, playing the unlock sound only when some character
 * opens. Its three buttons go back through MenuManager to replay, go home or open the character
 * menu.
 */
using UnityEngine;

/// <summary>
/// Shown when a run ends: this run's turns and the best; a new best is saved and unlocks characters.
/// </summary>
public class MenuSummary : Menu
{
    private MenuManager menuManager;
    public GameResetter gameResetter;
    public CharacterManager characterManager;
    public UnityEngine.UI.Text textScore;
    public UnityEngine.UI.Text textBest;

    public override void Awake()
    {
        base.Awake();
        menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
    }

    public override void OnMenuShow()
    {
        base.OnMenuShow();
        GetComponent<ColorAdjuster>().AdjustMenuColors(gameObject);
        int bestScore = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(Defs.keyBestScore, 0);
        // A stored best of 12 and a score of 15 saves 15 and shows "15 Turns" and "Best 15 Turns";
        // a score of 12 saves nothing, and with no stored key the best counts as 0.
        if (GameResetter.score > bestScore)
        {
            bestScore = GameResetter.score;
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(Defs.keyBestScore, bestScore);
        }
        textScore.text = GameResetter.score.ToString() + " Turns";
        textBest.text = "Best " + bestScore.ToString() + " Turns";

        if (characterManager.UnlockCharactersWithScore(bestScore) > 0)
            gameResetter.PlayUnlockSound();
        characterManager.UnlockAchievementsWithScore(bestScore);
    }

    public void ReplayClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        GameEngineSingleton<GameEngineAudio>.Instance.SetBackGroundMusicVolume(Defs.BACKGROUND_MUSIC_VOLUME);
        menuManager.StartGame(this);
    }

    public void HomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMainMenu();
    }

    public void CharactersClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowCharacterMenu();
    }
}
