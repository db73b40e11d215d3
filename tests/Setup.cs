using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one process-wide world, so tests run one at a time, each on a fresh world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty world with the example's scenes registered, fresh prefs and Lua tables.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        PersistentDataManager.Reset();
        if (DialogueManager.isConversationActive) DialogueManager.StopConversation();
        Localization.Language = "";
        Random.InitState(1);
        Scenes.Register();
    }

    /// <summary>Loads a scene as the game does and runs its first frame (Start).</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
}
