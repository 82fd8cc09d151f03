// A plain stand-in for the Unity engine: its values, input, time, saved ints, sound and sprites.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Input reads no device, only the key set that hold gets each frame; Quit closes nothing, unlike a
/// Unity player, and only clears isPlaying, which the host's loop checks.
/// </summary>
public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

public struct Quaternion
{
}

public enum KeyCode
{
    D, F, J, K, Space
}

public static class Input
{
    static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();

    public static bool anyKeyDown => held.Any(GetKeyDown);
    public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
    public static bool GetKeyUp(KeyCode key) => last.Contains(key) && !held.Contains(key);

    internal static void hold(IEnumerable<KeyCode> keys)
    {
        last = held;
        held = new HashSet<KeyCode>(keys);
    }
}

public static class Time
{
    public static float deltaTime;
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static int Min(int a, int b) => Math.Min(a, b);
}

// Keeps its ints in memory, for one run.
public static class PlayerPrefs
{
    static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var value) ? value : defaultValue;
    public static void SetInt(string key, int value) => ints[key] = value;
    public static void DeleteAll() => ints.Clear();
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Application
{
    public static bool isPlaying = true;

    public static void Quit() => isPlaying = false;
}

// Plays no sound: it only keeps time with its clip's length.
public class AudioSource : Component
{
    public float clip_length;
    float ends_at;

    public bool isPlaying => Engine.clock < ends_at;

    public void Play()
    {
        ends_at = Engine.clock + clip_length;
    }
}

public class Sprite : Object
{
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
}
