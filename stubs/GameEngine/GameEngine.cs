// Replacement for the maker's framework (not the real one): the build's settings, the device, the
// helpers for randomness and scaling, and the configuration components.
using System;
using UnityEngine;

public class GameEngineBuildConfiguration
{
    public bool videosSupported = true;
    public bool moreGamesSupported = true;
}

public class GameEngine
{
    public static GameEngineBuildConfiguration buildConfiguration = new GameEngineBuildConfiguration();
    public string location = "";
}

public class GameEngineDevice
{
    public bool IsAndroidTV()
    {
        return false;
    }
}

/// <summary>
/// A seeded generator, so one seed gives one sequence.
/// </summary>
public class GameEngineFixedRandom
{
    public static readonly GameEngineFixedRandom Instance = new GameEngineFixedRandom();
    private System.Random random = new System.Random(0);

    public void Seed(int seed)
    {
        random = new System.Random(seed);
    }

    /// <summary>
    /// Both ends can come out.
    /// </summary>
    public int Random(int min, int max)
    {
        return random.Next(min, max + 1);
    }

    public bool RandomBool()
    {
        return random.Next(2) == 0;
    }
}

public static class GameEngineMath
{
    public static float ScaleValueWithSource(float value, float srcMin, float srcMax, float dstMin, float dstMax)
    {
        return dstMin + (value - srcMin) / (srcMax - srcMin) * (dstMax - dstMin);
    }

    public static float ScaleValueWithSourceClamped(float value, float srcMin, float srcMax, float dstMin, float dstMax)
    {
        float scaled = ScaleValueWithSource(value, srcMin, srcMax, dstMin, dstMax);
        return Math.Max(Math.Min(dstMin, dstMax), Math.Min(Math.Max(dstMin, dstMax), scaled));
    }

    /// <summary>
    /// Rises quickly at first: dstMin + (dstMax - dstMin) * (1 - (1 - t)²), t clamped to 0..1.
    /// </summary>
    public static float ScaleValueInvertedWithSourceClamped(float value, float srcMin, float srcMax, float dstMin, float dstMax)
    {
        float t = Math.Max(0f, Math.Min(1f, (value - srcMin) / (srcMax - srcMin)));
        return dstMin + (dstMax - dstMin) * (1f - (1f - t) * (1f - t));
    }
}

public class GameEngineConfiguration<T> : MonoBehaviour
{
}

/// <summary>
/// An id per platform; this host plays the Android build.
/// </summary>
public class PlatformSpecificEditorString
{
    public string ios = "";
    public string android = "";

    public string get()
    {
        return android;
    }
}
