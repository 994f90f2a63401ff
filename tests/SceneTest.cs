using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with no saved data. Open builds the scene that example/ builds and runs its
/// first frame, keeping what has been saved.
/// </summary>
public abstract class SceneTest
{
    protected MainMenuController menu;

    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
    }

    protected void Open()
    {
        MenuScene.Build();
        Engine.Frame();
        menu = MainMenuController.Instance;
    }

    protected static GameObject Named(string name) { return MenuScene.Objects[name]; }

    protected static T Find<T>(string name) { return Named(name).GetComponent<T>(); }

    protected static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    protected static System.Collections.Generic.List<string> Calls { get { return AdsManager.Instance.calls; } }

    protected int Shown() { return menu.screens.FindIndex(s => s.alpha == 1f); }

    protected static int Clicks()
    {
        return SoundController.Instance.GetComponents<AudioSource>().Count(s => s.isPlaying && s.clip.name == "Click");
    }
}
