// Replacement for the maker's framework (not the real one): one shared instance per type, made on
// first use.
using System;
using System.Collections.Generic;

public class GameEngineSingleton<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
                GameEngineSingleton.resets.Add(() => instance = null);
            }
            return instance;
        }
    }

    public static void Initialize()
    {
        T made = Instance;
    }
}

public static class GameEngineSingleton
{
    internal static readonly List<Action> resets = new List<Action>();

    /// <summary>
    /// Replacement-only: forgets every instance and the build configuration, as a new start of
    /// the program would.
    /// </summary>
    public static void Reset()
    {
        foreach (Action reset in resets)
            reset();
        resets.Clear();
        GameEngine.buildConfiguration = new GameEngineBuildConfiguration();
    }
}
