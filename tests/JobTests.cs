/*
 * Plays the game end to end the way a player would, one job per test. Each test gets a freshly
 * built scene from Play.Start or Play.StartRun, then clicks named buttons, taps and steps frames.
 * It then checks the current menu, UI texts, saved values and the lines the game writes to the
 * console, which Play.output captures. Tests about progress surviving a restart call Play.Start
 * twice with the same temp folder. The second call builds a new scene that reads what the first
 * one saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, each played through the example's scene.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Launch lands on the title while a demo run plays behind it, and the More Games button
    /// follows the build configuration.
    /// </summary>
    [Fact]
    public void LaunchShowsTheTitleOverADemoRunThatTurnsByItself()
    {
        GameScene scene = Play.Start();
        Assert.Equal("MenuMain", scene.Menu());
        // TextNr changes between the first two frames, so the title is already animating on frame
        // one.
        Assert.Equal("3", Play.Text("TextNr"));
        scene.Frames(1);
        Assert.Equal("6", Play.Text("TextNr"));
        Assert.True(Play.Audio.musicPlaying);
        Assert.Equal(1f, Play.Audio.musicVolume);
        Assert.NotNull(GameObject.Find("ButtonMoreGames"));
        Assert.False(scene.gameResetter.statsObject.activeSelf);

        // After 1800 demo frames with no input, the runner is still alive and has passed cube 30,
        // so the demo takes its corners by itself.
        scene.Frames(1800);
        Assert.Equal("100", Play.Text("TextNr"));
        Assert.Equal("MenuMain", scene.Menu());
        Assert.False(scene.runnerMaster.isDead);
        Assert.True(scene.cubeManager.lastTouchedCube.index > 30);

        // The before hook runs before GameScene.Build, so clearing moreGamesSupported takes effect
        // when the new title menu is built.
        Play.Start(null, () => GameEngine.buildConfiguration.moreGamesSupported = false);
        Assert.Null(GameObject.Find("ButtonMoreGames"));
    }

    /// <summary>
    /// The first press of Play runs the tutorial, and the tutorial hands over to a normal run
    /// without any taps.
    /// </summary>
    [Fact]
    public void FirstPlayRunsTheTutorialThenARealRunAndLaterPlaysStartAtOnce()
    {
        GameScene scene = Play.Start();
        scene.Click("ButtonPlay");
        // The games-played counter rises on the press of Play itself, before the tutorial starts.
        Assert.Equal(1, Play.Save.getInt(Defs.keyGamesPlayed, 0));
        Assert.Equal("MenuTutorial", scene.Menu());
        Assert.True(scene.gameResetter.isTutorial);
        Assert.Equal(Defs.TUTORIAL_RUN_SPEED, GameResetter.gameSpeed);

        // Until steps frames for at most 3000 frames and then asserts, so a tutorial that never
        // ends fails here rather than hanging.
        scene.Until(() => !scene.gameResetter.isTutorial);
        Assert.False(scene.runnerMaster.isDead);
        Assert.True(scene.gameResetter.tutorialCompleted);
        // The default of true makes a missing key count as a failure, so only an explicit false
        // saved at the end of the tutorial passes.
        Assert.False(Play.Save.getBool(Defs.keyNeedTutorial, true));
        Assert.Equal("none", scene.Menu());
        Assert.False(scene.gameResetter.demoMode);
        // Music is lowered to BACKGROUND_MUSIC_VOLUME during a run and goes back to 1 on the
        // title.
        Assert.Equal(Defs.BACKGROUND_MUSIC_VOLUME, Play.Audio.musicVolume);

        scene.Until(() => scene.Menu() == "MenuSummary");
        scene.Click("ButtonHome");
        Assert.Equal(1f, Play.Audio.musicVolume);
        // The second Play skips the tutorial because the saved flag is now false, and the counter
        // reaches 2.
        scene.Click("ButtonPlay");
        Assert.Equal(2, Play.Save.getInt(Defs.keyGamesPlayed, 0));
        Assert.Equal("none", scene.Menu());
        Assert.False(scene.gameResetter.isTutorial);
        Assert.Equal(Defs.BACKGROUND_MUSIC_VOLUME, Play.Audio.musicVolume);
    }

    /// <summary>
    /// StartRun saves keyNeedTutorial as false, so a real run starts straight away.
    /// </summary>
    [Fact]
    public void TapsAtCornersTurnTheRunnerAndSpeedItUp()
    {
        GameScene scene = Play.StartRun();
        float pitch = scene.runnerMaster.auJump.pitch;
        // TurnUntil taps once per corner cube, as soon as the dot product of the runner's offset
        // from that cube and its move direction is no longer negative.
        scene.TurnUntil(() => GameResetter.score == 3);
        // Each of the first ten turns adds 0.15, so three turns give START_RUN_SPEED + 0.45. The
        // tolerance is 4 decimal places.
        Assert.Equal(Defs.START_RUN_SPEED + 3 * 0.15f, GameResetter.gameSpeed, 4);
        // Splitting on the sound line yields one more piece than there are occurrences, hence the
        // minus one. Three jumps means one per turn.
        Assert.Equal(3, Play.output.ToString().Split("sound: Jump").Length - 1);
        Vector3 move = scene.runnerMaster.moveDirection;
        // The runner moves along a single axis, so |x| + |z| of the move vector equals the speed.
        Assert.Equal(GameResetter.gameSpeed, Mathf.Abs(move.x) + Mathf.Abs(move.z), 4);

        // A tap right after the third turn adds no score. Pitch and animator speed have risen
        // since the run began.
        scene.Tap();
        Assert.Equal(3, GameResetter.score);
        Assert.True(scene.runnerMaster.auJump.pitch > pitch);
        Assert.True(scene.runnerMaster.GetComponent<Animator>().speed > 0.45f);
        Assert.Equal("3", Play.Text("TextTurns"));

        scene.TurnUntil(() => GameResetter.score == 4);
        Assert.False(scene.runnerMaster.isDead);
        // GetComponentsInChildren skips inactive objects by default. The cubes found are therefore
        // only the active ones.
        Cube[] cubes = scene.cubeManager.GetComponentsInChildren<Cube>();
        // Some touched and some untouched cubes are below full scale at the same moment.
        Assert.Contains(cubes, c => c.isTouched && c.transform.localScale.x < 1f);
        Assert.Contains(cubes, c => !c.isTouched && c.transform.localScale.x < 1f);
        // No active touched cube lies more than three indices behind the last touched one.
        Assert.DoesNotContain(cubes, c => c.isTouched && c.index < scene.cubeManager.lastTouchedCube.index - 3);
    }

    /// <summary>
    /// A tap 20 frames in comes before the first corner. It still scores 1, but the runner falls
    /// within 120 frames.
    /// </summary>
    [Fact]
    public void ATapBeforeACornerOrNoneAtItCrashesTheRunner()
    {
        GameScene scene = Play.StartRun();
        scene.Frames(20);
        scene.Tap();
        Assert.Equal(1, GameResetter.score);
        scene.Until(() => scene.runnerMaster.isDead, 120);
        Assert.True(scene.runnerMaster.transform.position.y < 0.5f);
        // At least one rigidbody under the runner has stopped being kinematic once it is dead.
        Assert.Contains(scene.runnerMaster.GetComponentsInChildren<Rigidbody>(), b => !b.isKinematic);
        // The Fall sound plays within 25 frames, but the summary appears only after about 10 more
        // frames.
        scene.Frames(25);
        Assert.True(Play.Heard("Fall"));
        Assert.Equal("none", scene.Menu());
        scene.Frames(10);
        Assert.Equal("MenuSummary", scene.Menu());

        // With no taps at all, the runner dies beyond x = 7. The opening straight runs along +x,
        // and the first corner cube sits at x = 7.
        scene = Play.StartRun();
        scene.Until(() => scene.runnerMaster.isDead, 600);
        Assert.True(scene.runnerMaster.transform.position.x > 7f);
    }

    /// <summary>
    /// Starting from 8 saved videos and 5 diamonds, a three-turn run should reach the first unlock.
    /// </summary>
    [Fact]
    public void TheSummaryShowsTurnsSavesTheBestAndUnlocks()
    {
        GameScene scene = Play.StartRun(() => { Play.Save.setInt(Defs.keyVideosWatched, 8); Play.Save.setInt(Defs.keyDiamonds, 5); });
        scene.TurnUntil(() => GameResetter.score == 3);
        scene.Until(() => scene.Menu() == "MenuSummary");
        Assert.Equal("3 Turns", Play.Text("TextScore"));
        Assert.Equal("Best 3 Turns", Play.Text("TextBest"));
        Assert.Equal("GAME OVER", Play.Text("Title"));
        Assert.Equal(3, Play.Save.getInt(Defs.keyBestScore, 0));
        // 7 is the seeded 5 plus two diamonds picked up during the run.
        Assert.Equal(7, Play.Save.getInt(Defs.keyDiamonds, 0));
        Assert.True(Play.Heard("Unlock"));
        // 8 videos plus 3 turns reach 10, the same threshold RuleTests finds (3 videos plus 7
        // turns).
        Assert.True(scene.characterManager.GetCharacterUnlocked(1));
        Assert.Contains("achievement: android.Runner", Play.output.ToString());
        // Achievements count turns only, so 3 turns grant the Runner achievement but not the Ninja
        // one.
        Assert.DoesNotContain("achievement: android.Ninja", Play.output.ToString());

        scene.Click("ButtonCharacters");
        Assert.Equal("MenuCharacter", scene.Menu());
        scene.Click("ButtonBack");
        Assert.Equal("MenuSummary", scene.Menu());
        scene.Click("ButtonReplay");
        Assert.Equal("none", scene.Menu());
        // Replay resets the score and revives the runner without going through the title.
        Assert.Equal(0, GameResetter.score);
        Assert.False(scene.runnerMaster.isDead);
        scene.Until(() => scene.Menu() == "MenuSummary");
        // The replayed run gets no taps, so the best score of 3 is kept.
        Assert.Equal("Best 3 Turns", Play.Text("TextBest"));
        scene.Click("ButtonHome");
        Assert.Equal("MenuMain", scene.Menu());
        Assert.True(scene.gameResetter.demoMode);
    }

    /// <summary>
    /// Reaching MAX_TURNS ends the stage, and the stage number is saved for the next run and the
    /// next launch.
    /// </summary>
    [Fact]
    public void HundredTurnsReachTheGoalAndTheNextRunIsTheNextStage()
    {
        string folder = Path.Combine(Path.GetTempPath(), "runner-tests", System.Guid.NewGuid().ToString());
        GameScene scene = Play.Start(folder, () => Play.Save.setBool(Defs.keyNeedTutorial, false));
        scene.Click("ButtonPlay");
        // The limit is raised to 10000 frames, because the default of 3000 is too few for all the
        // turns.
        scene.TurnUntil(() => GameResetter.score == Defs.MAX_TURNS, 10000);
        scene.Frames(30);
        // A tap after the last turn, over the goal cubes, adds no score.
        scene.Tap();
        Assert.Equal(Defs.MAX_TURNS, GameResetter.score);

        scene.Until(() => scene.gameResetter.stageCompleted, 600);
        Assert.True(Play.Heard("StageClear"));
        Assert.True(GameObject.Find("GlitterManager").activeInHierarchy);
        scene.Frames(85);
        // 85 frames after the stage is cleared, the runner has stopped moving but is not dead. The
        // summary follows about 10 frames later.
        Assert.Equal(Vector3.zero, scene.runnerMaster.moveDirection);
        Assert.Equal("none", scene.Menu());
        scene.Frames(10);
        Assert.Equal("MenuSummary", scene.Menu());
        Assert.False(scene.runnerMaster.isDead);
        Assert.NotEmpty(GameObject.Find("GlitterManager").GetComponentsInChildren<Glitter>());

        // Replay moves to stage 2, saves it and removes the glitter.
        scene.Click("ButtonReplay");
        Assert.Equal(2, Play.Save.getInt(Defs.keyStage, 1));
        Assert.Equal("Stage 2", Play.Text("TextStage"));
        Assert.Null(GameObject.Find("GlitterManager"));

        // Starting again from the same folder reads stage 2 back from the save.
        scene = Play.Start(folder);
        Assert.Equal(2, scene.gameResetter.currentStage);
    }

    [Fact]
    public void DiamondsCountOnlyInARunAndHideOffScreen()
    {
        GameScene scene = Play.StartRun(() => Play.Save.setInt(Defs.keyDiamonds, 5));
        // Two diamonds are collected within the first 60 frames of a run. Each collected diamond
        // object no longer exists.
        scene.Until(() => scene.gameResetter.diamondsCollectedInThisGame == 2, 60);
        Assert.True(Play.Heard("Coin"));
        Assert.Null(GameObject.Find("Diamond1"));
        scene.Until(() => scene.Menu() == "MenuSummary");
        Assert.Equal(7, Play.Save.getInt(Defs.keyDiamonds, 0));
        Assert.Equal(7, scene.gameResetter.overallDiamonds);

        // In the demo, Diamond1 stays in the scene until the runner has passed x = 6. It then
        // disappears without being counted and without a Coin sound.
        scene = Play.Start();
        scene.Frames(60);
        Assert.NotNull(GameObject.Find("Diamond1"));
        scene.Until(() => GameObject.Find("Diamond1") == null, 120);
        Assert.True(scene.runnerMaster.transform.position.x > 6f);
        Assert.Equal(0, scene.gameResetter.diamondsCollectedInThisGame);
        Assert.False(Play.Heard("Coin"));
    }

    [Fact]
    public void TheCharacterMenuSelectsUnlockedCharactersAndTheNextRunUsesThem()
    {
        // A best of 12 plus 5 videos is enough for Ninja but not for the character at child index
        // 2.
        GameScene scene = Play.StartRun(() => { Play.Save.setInt(Defs.keyBestScore, 12); Play.Save.setInt(Defs.keyVideosWatched, 5); });
        scene.Until(() => scene.Menu() == "MenuSummary");
        scene.Click("ButtonCharacters");
        Assert.Equal("12 Turns", Play.Text("TextBest"));
        Transform content = GameObject.Find("Content").transform;
        // Children of Content are character nodes in index order. Child 1 is Ninja.
        Assert.Equal("Ninja", content.GetChild(1).FindChild("TextName").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(content.GetChild(1).FindChild("ImageLock").gameObject.activeSelf);
        Assert.Equal("20 Turns", content.GetChild(2).FindChild("TextCost").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(content.GetChild(3).FindChild("ImageLock").gameObject.activeSelf);

        scene.Click("Node1");
        Assert.Equal(1, Play.Save.getInt(Defs.keyCharacterIndex, 0));
        Assert.True(Play.Heard("CharacterSelected"));
        Assert.Contains("analytics: Character Selected Character=Ninja", Play.output.ToString());
        Color32 selected = ColorManager.Instance.GetCharacterSelectedColor();
        // Color32 values are compared through ToString. Only the selected node uses the selected
        // colour.
        Assert.Equal(selected.ToString(), ((Color32)content.GetChild(1).GetComponent<UnityEngine.UI.Image>().color).ToString());
        Assert.NotEqual(selected.ToString(), ((Color32)content.GetChild(0).GetComponent<UnityEngine.UI.Image>().color).ToString());

        // Clicking a locked node plays the denied sound and leaves the selection at 1.
        scene.Click("Node2");
        Assert.True(Play.Heard("CharacterDenied"));
        Assert.Equal(1, scene.characterManager.selectedIndex);

        scene.Click("ButtonBack");
        Assert.Equal("MenuSummary", scene.Menu());
        scene.Click("ButtonReplay");
        // The next run spawns the selected character's model in place of the default one.
        Assert.NotNull(GameObject.Find("CharacterNinja"));
        Assert.Null(GameObject.Find("CharacterRunner"));
    }

    [Fact]
    public void AWatchedVideoCountsTowardsUnlocking()
    {
        GameScene scene = Play.StartRun(() => Play.Save.setInt(Defs.keyVideosWatched, 9));
        scene.Until(() => scene.Menu() == "MenuSummary");
        scene.Click("ButtonCharacters");
        Transform ninja = GameObject.Find("Content").transform.GetChild(1);
        // With 9 videos and no best score, the Ninja card shows 1 turn still needed.
        Assert.Equal("1 Turns", ninja.FindChild("TextCost").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(scene.characterManager.GetCharacterUnlocked(1));

        // One rewarded video raises the count to 10 and unlocks Ninja. The unlock is stored under
        // a key made from keyCharacterUnlocked plus the character name.
        scene.Click("ButtonVideo");
        Assert.Contains("video: rewarded video played", Play.output.ToString());
        Assert.Equal(10, Play.Save.getInt(Defs.keyVideosWatched, 0));
        Assert.True(scene.characterManager.GetCharacterUnlocked(1));
        Assert.True(Play.Save.getBool(Defs.keyCharacterUnlocked + "Ninja", false));
        Assert.False(ninja.FindChild("TextCost").gameObject.activeSelf);
        Assert.False(scene.characterManager.GetCharacterUnlocked(2));
    }

    [Fact]
    public void OptionsStepThroughTheColourThemesAndBackRestartsTheDemo()
    {
        GameScene scene = Play.Start();
        scene.Frames(120);
        scene.Click("ButtonOptions");
        Assert.Equal("MenuOptions", scene.Menu());
        Assert.Equal("Standard", Play.Text("TextColor"));
        // Six clicks walk the cycle Orange, Green, Red, Yellow, Standard and wrap to Orange again.
        string[] themes = { "Orange", "Green", "Red", "Yellow", "Standard", "Orange" };
        foreach (string theme in themes)
        {
            scene.Click("ButtonColor");
            Assert.Equal(theme, Play.Text("TextColor"));
        }
        // The theme is saved as its integer enum value.
        Assert.Equal((int)GameColor.Orange, Play.Save.getInt(Defs.keyColor, 0));
        Color32 button = GameObject.Find("ButtonColor").GetComponent<UnityEngine.UI.Image>().color;
        Assert.Equal(ColorManager.Instance.GetMenuButtonBackgroundColor().ToString(), button.ToString());

        // Back returns to the title and restarts the demo, with the runner near (0, 0.5, 0).
        scene.Click("ButtonBack");
        Assert.Equal("MenuMain", scene.Menu());
        Assert.True(scene.gameResetter.demoMode);
        Assert.True(Vector3.Distance(new Vector3(0f, 0.5f, 0f), scene.runnerMaster.transform.position) < 0.1f);
        Color32 background = Camera.main.backgroundColor;
        // The camera background is expected to take the Orange theme's colour.
        Assert.Equal(new Color32(111, 91, 50, 255).ToString(), background.ToString());
    }

    [Fact]
    public void MoreGamesOpensTheMoreGamesScreen()
    {
        GameScene scene = Play.Start();
        scene.Click("ButtonMoreGames");
        Assert.Equal("MenuMoreGames", scene.Menu());
        Assert.True(GameObject.Find("MenuMoreGames").activeInHierarchy);
    }

    [Fact]
    public void EscapeOnTheTitleQuits()
    {
        GameScene scene = Play.Start();
        // The Escape key on the title requests the application to quit.
        scene.Command("key Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ProgressOutlastsTheProgram()
    {
        // A unique temp folder is shared by every start in this test, so each start reads what the
        // earlier session saved.
        string folder = Path.Combine(Path.GetTempPath(), "runner-tests", System.Guid.NewGuid().ToString());
        GameScene scene = Play.Start(folder);
        scene.Click("ButtonPlay");
        scene.Until(() => !scene.gameResetter.isTutorial);
        scene.TurnUntil(() => GameResetter.score == 2);
        scene.Until(() => scene.Menu() == "MenuSummary");
        scene.Click("ButtonCharacters");
        // Eight videos plus a best of 2 turns reach the Ninja threshold of 10, so Node1 can be
        // selected.
        for (int i = 0; i < 8; i++)
            scene.Click("ButtonVideo");
        scene.Click("Node1");
        scene.Click("ButtonBack");
        scene.Click("ButtonHome");
        scene.Click("ButtonOptions");
        scene.Click("ButtonColor");

        // A second start expects the theme, the selection and the unlock back, and the tutorial
        // skipped.
        scene = Play.Start(folder);
        Assert.Equal(GameColor.Orange, ColorManager.Instance.currentColor);
        Assert.Equal(1, scene.characterManager.selectedIndex);
        Assert.True(scene.characterManager.GetCharacterUnlocked(1));
        scene.Click("ButtonPlay");
        Assert.False(scene.gameResetter.isTutorial);
        Assert.NotNull(GameObject.Find("CharacterNinja"));
        scene.Until(() => scene.gameResetter.diamondsCollectedInThisGame == 2, 60);
        scene.Until(() => scene.Menu() == "MenuSummary");
        // The run after the restart gets no taps, so the saved best of 2 still shows.
        Assert.Equal("Best 2 Turns", Play.Text("TextBest"));

        // A third start reads back the diamond total saved by the second session's run.
        scene = Play.Start(folder);
        Assert.Equal(2, scene.gameResetter.overallDiamonds);
    }
}
