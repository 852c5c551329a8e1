// Stands in for the Unity engine: the vectors, bounds and colours that the game uses.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
    public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    /// <summary>
    /// A zero vector gives NaN components here; Unity returns the zero vector when the magnitude is
    /// below a small threshold.
    /// </summary>
    public Vector3 normalized => this * (1 / MathF.Sqrt(x * x + y * y + z * z));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Bounds
{
    public Vector3 center, size;
    public Vector3 min => center - size * 0.5f;
    public Vector3 max => center + size * 0.5f;
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color green => new Color(0, 1, 0, 1);
    public static Color red => new Color(1, 0, 0, 1);
}

public struct Color32
{
    Color color;

    public Color32(byte r, byte g, byte b, byte a)
    {
        color = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static implicit operator Color(Color32 c) => c.color;
}
