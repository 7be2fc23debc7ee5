using System;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What every test does as the host: a fresh engine with the example's prefabs, a level built from
/// code, and taps at world points.
/// </summary>
public static class Play
{
    public static void Level(Action build)
    {
        Host.Reset();
        Levels.RegisterPrefabs();
        Host.RegisterLevel("Test", build);
        Application.LoadLevel("Test");
    }

    public static Vector2 Screen(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    public static void Tap(Vector3 world)
    {
        Host.PressTouch(Screen(world));
        Host.Step(1);
        Host.ReleaseTouch();
        Host.Step(1);
    }
}
