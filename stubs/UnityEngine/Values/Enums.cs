// Stand-in for UnityEngine's plain enums (no engine here): the values the game names, with Unity's numbers.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        F = 102,
        O = 111,
        F1 = 282,
        F2 = 283,
        Menu = 319
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// Lacks Unity's FaceUp and FaceDown values, so a device lying flat has no name here.
    /// </summary>
    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxEditor = 16,
        WP8Player = 21
    }

    public enum SystemLanguage
    {
        Belarusian = 3,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Ukrainian = 38,
        Unknown = 42
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGBA32 = 4
    }

    /// <summary>
    /// Lacks Unity's Italic and BoldAndItalic values.
    /// </summary>
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1
    }

    public enum PrimitiveType
    {
        Cube = 3
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
