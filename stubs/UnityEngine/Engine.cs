// Stands in for the Unity engine: input, time, the log, random numbers, quitting and the renderers.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode
{
    A, D, S, W, UpArrow, DownArrow, RightArrow, LeftArrow
}

public static class Input
{
    internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
    public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && last.Contains(key);
}

public static class Time
{
    public static float deltaTime;
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.Error.WriteLine(message);
    }
}

public static class Random
{
    static System.Random random = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
}

public static class Application
{
    public static void Quit()
    {
        // Unlike Unity, which shuts the player down, this only sets Host.quit, so the reading loop
        // in Main stops before its next line.
        Host.quit = true;
    }
}

public class SpriteRenderer : Component
{
    public Color color = new Color(1, 1, 1, 1);
    public Vector2 size;
}

public class LineRenderer : Component
{
    Vector3[] positions = new Vector3[0];

    public int positionCount
    {
        get => positions.Length;
        set => Array.Resize(ref positions, value);
    }

    public void SetPositions(Vector3[] positions)
    {
        positions.CopyTo(this.positions, 0);
    }

    public Vector3 GetPosition(int index) => positions[index];
}
