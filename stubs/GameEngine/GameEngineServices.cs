// Replacement for the maker's framework (not the real one): music and click sounds, and plain
// stand-ins for the ad, analytics and achievement services, each printing one line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameEngineAudio
{
    private readonly AudioClip click = new AudioClip { name = "Click" };
    public bool musicPlaying;
    public float musicVolume = 1f;

    public void PlayBackgroundMusic()
    {
        musicPlaying = true;
        Console.WriteLine("music: playing");
    }

    public bool IsBackgroundMusicPlaying()
    {
        return musicPlaying;
    }

    public void SetBackGroundMusicVolume(float volume)
    {
        musicVolume = volume;
        Console.WriteLine("music: volume " + volume);
    }

    public void Click()
    {
        PlayOneShot(click);
    }

    public void Click(bool vibrate)
    {
        Click();
    }

    public void PlayOneShot(AudioClip clip)
    {
        AudioSource.Print(clip);
    }
}

/// <summary>
/// Ad service stand-in: nothing is bought, no banner shows, and a rewarded video counts as
/// watched to the end.
/// </summary>
public class GameEngineAds
{
    public bool adsDisabledPermanently;
    public bool adsDisabledTemporarly;

    public bool GetCurrentBannerDimensions(out Rect rect)
    {
        rect = new Rect();
        return false;
    }

    public void ShowRewardedVideo(Action onWatched)
    {
        Console.WriteLine("video: rewarded video played");
        onWatched();
    }
}

/// <summary>
/// Analytics service stand-in.
/// </summary>
public class GameEngineAnalytics
{
    public void LogEvent(string name)
    {
        Console.WriteLine("analytics: " + name);
    }

    public void LogEvent(string name, Dictionary<string, object> parameters)
    {
        Console.WriteLine("analytics: " + name + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
    }
}

/// <summary>
/// Achievement service stand-in.
/// </summary>
public class GameEngineGameCenter
{
    public void UnlockAchievement(string id)
    {
        Console.WriteLine("achievement: " + id);
    }
}
