using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scene, input and singletons are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does and plays it as a player would.
/// </summary>
static class Play
{
    public static StringWriter output;

    public static GameEnginePlist Save
    {
        get { return GameEngineSingleton<GameEngineStorage>.Instance.plist; }
    }

    public static GameEngineAudio Audio
    {
        get { return GameEngineSingleton<GameEngineAudio>.Instance; }
    }

    /// <summary>
    /// A new start of the program: a fresh scene and framework, with an empty save folder unless
    /// one is given; before runs first, with the save folder in place.
    /// </summary>
    public static GameScene Start(string saveFolder = null, Action before = null)
    {
        Environment.SetEnvironmentVariable("RUNNER_SAVE_DIR", saveFolder ?? Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString()));
        Engine.Clear();
        GameEngineSingleton.Reset();
        typeof(ColorManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        output = new StringWriter();
        Console.SetOut(output);
        if (before != null)
            before();
        return GameScene.Build();
    }

    /// <summary>
    /// A player who has done the tutorial before starts a run from the title.
    /// </summary>
    public static GameScene StartRun(Action before = null)
    {
        GameScene scene = Start(null, () => { Save.setBool(Defs.keyNeedTutorial, false); if (before != null) before(); });
        scene.Click("ButtonPlay");
        return scene;
    }

    public static void Until(this GameScene scene, Func<bool> condition, int limit = 3000)
    {
        for (int i = 0; i < limit && !condition(); i++)
            Engine.Frame();
        Assert.True(condition(), "not reached in " + limit + " frames");
    }

    /// <summary>
    /// Taps at each corner once the runner has passed its centre, until done.
    /// </summary>
    public static void TurnUntil(this GameScene scene, Func<bool> done, int limit = 3000)
    {
        int tapped = -1;
        for (int i = 0; i < limit && !done(); i++)
        {
            Cube cube = scene.cubeManager.lastTouchedCube;
            Vector3 past = scene.runnerMaster.transform.position - (cube == null ? Vector3.zero : cube.transform.position);
            Vector3 move = scene.runnerMaster.moveDirection;
            if (cube != null && cube.index != tapped && cube.turnDirection != TurnDirection.None && past.x * move.x + past.z * move.z >= 0f)
            {
                tapped = cube.index;
                scene.Tap();
            }
            else
                Engine.Frame();
        }
        Assert.True(done(), "not reached in " + limit + " frames");
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    public static string Menu(this GameScene scene)
    {
        return scene.menuManager.CurrentMenu == null ? "none" : scene.menuManager.CurrentMenu.name;
    }

    public static bool Heard(string sound)
    {
        return output.ToString().Contains("sound: " + sound + Environment.NewLine);
    }
}
