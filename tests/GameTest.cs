using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the host does: a fresh engine, the scene built by GameScene and a
/// second of frames, so the menu is up. Where the engine's physics would act, a test plays its part.
/// </summary>
public abstract class GameTest
{
    protected readonly Game game;

    protected GameTest()
    {
        EngineLoop.Reset();
        game = GameScene.Build();
        EngineLoop.Run(1);
    }

    /// <summary>The Nth active object of a type, as the host's `Type[N]` finds it.</summary>
    protected static T Find<T>(int index = 0) where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>()[index];
    }

    /// <summary>A tap on a button: the call, then a frame.</summary>
    protected static void Tap(Action click)
    {
        click();
        EngineLoop.Step();
    }

    protected static void NoExceptions()
    {
        Assert.Empty(EngineLoop.LoggedExceptions);
    }

    /// <summary>From the menu through the guide and weapon choice to the fight.</summary>
    protected void StartAdventure(int levelItem = 0)
    {
        Tap(game.adventureUI.ShowAdventurePanel);
        Tap(Find<LevelItem>(levelItem).ClickItem);
        Tap(game.ingameUI.ShowSelectWeapon);
        if (game.ingameUI.panelSelectWeapon.activeSelf)
            Tap(game.ingameUI.StartPlayGame);
        EngineLoop.Run(3.5f);
    }

    protected void StartEndless()
    {
        Tap(game.menuUI.LoadEndless);
        Tap(game.ingameUI.ShowSelectWeapon);
        if (game.ingameUI.panelSelectWeapon.activeSelf)
            Tap(game.ingameUI.StartPlayGame);
        EngineLoop.Run(3.5f);
    }

    /// <summary>The physics engine's part: a collision reported to the object that was hit.</summary>
    protected static void Collide(Component hit, GameObject other, Vector3 relativeVelocity = default)
    {
        Collision collision = new Collision
        {
            gameObject = other,
            rigidbody = other.GetComponent<Rigidbody>(),
            collider = other.GetComponent<Collider>(),
            relativeVelocity = relativeVelocity,
            contacts = new[] { new ContactPoint { point = hit.transform.position, normal = Vector3.up } },
        };
        hit.gameObject.SendMessage("OnCollisionEnter", collision);
    }

    protected static string[] Labels()
    {
        return UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && !string.IsNullOrEmpty(l.text)).Select(l => l.text).ToArray();
    }
}
