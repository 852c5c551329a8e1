// Stands in for the Unity engine's UI: what the game's screens hold.
using System;

namespace UnityEngine.UI;

public class Slider : Component
{
    public float value;
}

public class Text : Component
{
    public string text;
}

public class Image : Component
{
    public Color color;
}

public class Button : Component
{
    public Action onClick;
}
