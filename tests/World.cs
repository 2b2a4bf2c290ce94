using System;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in a clear world, with saved values in a file of its own.
/// </summary>
public abstract class World : IDisposable
{
    private readonly string _prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");

    protected World()
    {
        Host.Reset();
        PlayerPrefs.filePath = _prefs;
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Host.Reset();
        File.Delete(_prefs);
    }

    protected static T Make<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    /// <summary>
    /// A prefab kept out of play under an inactive holder, set up before it could wake.
    /// </summary>
    protected static T Prefab<T>(Action<T> setUp = null) where T : Component
    {
        GameObject holder = new GameObject("Prefabs");
        holder.SetActive(false);
        T prefab = Make<T>();
        prefab.transform.SetParent(holder.transform);
        setUp?.Invoke(prefab);
        return prefab;
    }

    /// <summary>
    /// Reads a field, private ones too; a type reads a static field.
    /// </summary>
    protected static T Get<T>(object target, string field)
    {
        const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type type = target as Type ?? target.GetType(); ; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, any);
            if (info != null)
            {
                return (T)info.GetValue(target is Type ? null : target);
            }
        }
    }
}

/// <summary>
/// Each test starts in the scene "Game", at the menu, after its first frame.
/// </summary>
public abstract class GameWorld : World
{
    protected GameWorld()
    {
        Scenes.Register();
        SceneManager.LoadScene("Game");
        Host.Frame();
    }

    protected static GameManager game => GameManager.instance;
    protected static Rigidbody2D body => Scenes.character.GetComponent<Rigidbody2D>();
    protected static string trigger => Scenes.canvasAnimator.lastTrigger;

    protected static void Press(string button)
    {
        Scenes.buttons[button]();
    }

    /// <summary>
    /// Play from the menu, through the tutorial when there is no highscore, and wait out the delay.
    /// </summary>
    protected static void StartRun()
    {
        Press("play");
        if (trigger == "Tutorial")
        {
            Press("tutorialplay");
        }
        Host.Run(1.6f);
    }
}
