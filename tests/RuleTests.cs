/*
 * Checks the rules underneath the jobs by calling game methods directly, rather than only playing.
 * The covered methods are path building, next-turn lookup, speed steps, unlocking, colour loading
 * and tutorial counting. Each test still builds its scene through Play, so saves and singletons
 * start fresh.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, grouped by part.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Unit steps indexed by the CreateDirection value: +x, +z, −x, −z. A left turn adds 1 to the
    /// index and a right turn adds 3, both modulo 4.
    /// </summary>
    private static readonly Vector3[] steps = { new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(-1f, 0f, 0f), new Vector3(0f, 0f, -1f) };

    [Fact]
    public void ThePathStartsStraightTurnsEveryFewCubesAndEndsWithFourGoalsAfterTheLastTurn()
    {
        GameScene scene = Play.StartRun();
        List<Cube> cubes = new List<Cube>();
        List<TurnDirection> turns = new List<TurnDirection>();
        List<CreateDirection> directions = new List<CreateDirection>();
        List<Vector3> positions = new List<Vector3>();
        List<bool> goals = new List<bool>();
        // Gathers the pooled cubes that are already active, stopping at the first inactive one.
        for (int i = 0; ((Cube)scene.cubeManager.cubes[i]).gameObject.activeSelf; i++)
            cubes.Add((Cube)scene.cubeManager.cubes[i]);
        for (int i = 0; i < 740; i++)
        {
            // Beyond the pooled cubes, CreateCube extends the path one cube at a time up to 740.
            if (i == cubes.Count)
                cubes.Add(scene.cubeManager.CreateCube(false));
            // turns[j] ends up holding cube j's turn, so cube j's turn decides cube j+1's
            // direction and position.
            if (i >= 1)
                turns.Add(cubes[i - 1].turnDirection);
            directions.Add(cubes[i].createDirection);
            positions.Add(cubes[i].transform.position);
            goals.Add(cubes[i].isGoal);
        }
        for (int i = 0; i < 8; i++)
            Assert.Equal(new Vector3(i, 0f, 0f), positions[i]);
        List<int> corners = new List<int>();
        for (int i = 0; i < turns.Count; i++)
        {
            int direction = (int)directions[i];
            if (turns[i] != TurnDirection.None)
                corners.Add(i);
            // For example, direction 0 (+x) with a Left turn gives (0 + 1) % 4 = 1, which is +z. A
            // Right turn gives (0 + 3) % 4 = 3, which is −z.
            int expected = turns[i] == TurnDirection.Left ? (direction + 1) % 4 : turns[i] == TurnDirection.Right ? (direction + 3) % 4 : direction;
            Assert.Equal((CreateDirection)expected, directions[i + 1]);
            Assert.Equal(positions[i] + steps[expected], positions[i + 1]);
        }
        Assert.Equal(Defs.MAX_TURNS, corners.Count);
        // The opening straight is START_STRAIGTH_LEN cubes long, so the first corner is its last
        // cube.
        Assert.Equal(Defs.START_STRAIGTH_LEN - 1, corners[0]);
        for (int k = 1; k < corners.Count; k++)
        {
            int length = corners[k] - corners[k - 1];
            // Gaps between corners must be 2 to 7 cubes, except the first three gaps, which are
            // one longer: 3 to 8.
            int shift = k <= 3 ? 1 : 0;
            Assert.InRange(length, 2 + shift, 7 + shift);
        }
        int last = corners[corners.Count - 1];
        // After the last corner, only the cubes at offsets 6 to 9 (indices last+7 to last+10) are
        // goals, which makes four.
        for (int part = 0; last + 1 + part < goals.Count; part++)
            Assert.Equal(part >= 6 && part <= 9, goals[last + 1 + part]);

        scene = Play.Start();
        int demoTurns = 0;
        // Cubes from index 7 on are the ones taken as made after the straight of the demo path.
        // Over 800 new cubes there is no goal, and there are more than MAX_TURNS corners.
        Cube previous = (Cube)scene.cubeManager.cubes[7];
        for (int i = 0; i < 800; i++)
        {
            Cube cube = scene.cubeManager.CreateCube(false);
            if (previous.turnDirection != TurnDirection.None)
                demoTurns++;
            Assert.False(cube.isGoal);
            previous = cube;
        }
        Assert.True(demoTurns > Defs.MAX_TURNS);
    }

    [Fact]
    public void TheNextTurnIsTheFirstCornerAheadAndNoneOnAGoal()
    {
        GameScene scene = Play.StartRun();
        scene.Frames(2);
        CubeManager cubeManager = scene.cubeManager;
        // Twelve extra cubes make sure a corner lies ahead of cube 8.
        for (int i = 0; i < 12; i++)
            cubeManager.CreateCube(false);
        Cube corner = (Cube)cubeManager.cubes[7];
        // From a point on the opening straight, the next turn is the turn of cube 7.
        Assert.Equal(corner.turnDirection, cubeManager.GetNextTurnDirection(new Vector3(4f, -5f, 0f)));

        Cube afterCorner = (Cube)cubeManager.cubes[8];
        Cube nextCorner = null;
        for (int i = 8; nextCorner == null; i++)
            if (((Cube)cubeManager.cubes[i]).turnDirection != TurnDirection.None)
                nextCorner = (Cube)cubeManager.cubes[i];
        cubeManager.lastTouchedCube = afterCorner;
        // Once the last touched cube is past a corner, the lookup skips to the next corner ahead.
        Assert.Equal(nextCorner.turnDirection, cubeManager.GetNextTurnDirection(steps[(int)afterCorner.createDirection] * 4f));

        // With the last touched cube on a goal, no turn is reported.
        cubeManager.lastTouchedCube = (Cube)cubeManager.goalCubes[0];
        Assert.Equal(TurnDirection.None, cubeManager.GetNextTurnDirection(new Vector3(4f, -5f, 0f)));
    }

    [Fact]
    public void EachTenTurnsAddLessSpeedAndTurnsAfterTheHundredthAddNone()
    {
        GameScene scene = Play.StartRun();
        // One increase per band of ten turns. Turns 1 to 10 use index 0 (0.15), and turns 101 to
        // 110 use index 10 (0), so speed stops rising after 100 turns.
        float[] increases = { 0.15f, 0.1f, 0.075f, 0.05f, 0.035f, 0.025f, 0.015f, 0.01f, 0.0075f, 0.005f, 0f };
        for (int turn = 1; turn <= 110; turn++)
        {
            float before = GameResetter.gameSpeed;
            scene.gameResetter.IncreaseScore();
            Assert.Equal(increases[(turn - 1) / 10], GameResetter.gameSpeed - before, 4);
        }
        Assert.True(scene.gameResetter.needPitchUpdate);
        float pitch = scene.runnerMaster.auJump.pitch;
        scene.Frames(1);
        // The pitch change is applied on the next frame, which also clears needPitchUpdate.
        Assert.Equal(pitch * 2.125f, scene.runnerMaster.auJump.pitch, 4);
        Assert.False(scene.gameResetter.needPitchUpdate);
    }

    [Fact]
    public void VideosCountTowardsUnlockingButNotTowardsAchievements()
    {
        // With 3 stored videos, a score of 6 totals 9 and unlocks nothing. A score of 7 reaches 10
        // and unlocks one character. Repeating 7 unlocks nothing more, and 47 unlocks two.
        GameScene scene = Play.Start(null, () => Play.Save.setInt(Defs.keyVideosWatched, 3));
        CharacterManager characterManager = scene.characterManager;
        Assert.Equal(0, characterManager.UnlockCharactersWithScore(6));
        Assert.Equal(1, characterManager.UnlockCharactersWithScore(7));
        Assert.Equal(0, characterManager.UnlockCharactersWithScore(7));
        Assert.Equal(2, characterManager.UnlockCharactersWithScore(47));
        // Achievements ignore videos. A score of 9 is below the Ninja mark even though 9 plus 3
        // videos would reach it.
        characterManager.UnlockAchievementsWithScore(9);
        Assert.Contains("achievement: android.Runner", Play.output.ToString());
        Assert.DoesNotContain("achievement: android.Ninja", Play.output.ToString());
    }

    [Fact]
    public void AStoredColourOfFiveOrMoreLeavesTheStandardTheme()
    {
        // A stored colour of 5 falls outside the theme range, so the theme stays Standard. A
        // stored 4 loads Yellow, and NextColor wraps Yellow back to Standard.
        Play.Start(null, () => Play.Save.setInt(Defs.keyColor, 5));
        Assert.Equal(GameColor.Standard, ColorManager.Instance.currentColor);

        Play.Start(null, () => Play.Save.setInt(Defs.keyColor, 4));
        Assert.Equal(GameColor.Yellow, ColorManager.Instance.currentColor);
        Assert.Equal(new Color32(147, 148, 53, 255).ToString(), ((Color32)Camera.main.backgroundColor).ToString());
        ColorManager.Instance.NextColor();
        Assert.Equal(GameColor.Standard, ColorManager.Instance.currentColor);
    }

    [Fact]
    public void OnlyTheTutorialCountsCornersAndEachMovesTheHintOn()
    {
        GameScene scene = Play.Start();
        // A turn reported outside the tutorial leaves the tutorial step at None.
        scene.runnerMaster.menuTutorial.OnTurnInvoked();
        Assert.Equal(TutorialStep.None, scene.gameResetter.tutorialStep);

        scene.Click("ButtonPlay");
        string hint = Play.Text("TextHint");
        // Each tutorial corner moves the step on and changes the hint. After the second turn the
        // tutorial is still running and the save flag is still set.
        scene.Until(() => scene.gameResetter.tutorialStep == TutorialStep.FirstTurn);
        Assert.NotEqual(hint, Play.Text("TextHint"));
        scene.Until(() => scene.gameResetter.tutorialStep == TutorialStep.SecondTurn);
        Assert.True(scene.gameResetter.isTutorial);
        Assert.False(scene.gameResetter.tutorialCompleted);
        Assert.True(Play.Save.getBool(Defs.keyNeedTutorial, true));
    }

    [Fact]
    public void ALowerScoreKeepsTheSavedBestAndUnlocksNothing()
    {
        // A run scoring 1 against a saved best of 5 keeps 5 and plays no Unlock sound.
        GameScene scene = Play.StartRun(() => Play.Save.setInt(Defs.keyBestScore, 5));
        scene.TurnUntil(() => GameResetter.score == 1);
        scene.Until(() => scene.Menu() == "MenuSummary");
        Assert.Equal("1 Turns", Play.Text("TextScore"));
        Assert.Equal("Best 5 Turns", Play.Text("TextBest"));
        Assert.Equal(5, Play.Save.getInt(Defs.keyBestScore, 0));
        Assert.False(Play.Heard("Unlock"));
    }
}
