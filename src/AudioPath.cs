/// <summary>
/// Static string fields that pair two audio clips' resource paths with their short names.
/// </summary>
public class AudioPath {
    public static string Baseball = "Audio/Baseball";
    public static string Baseball2 = "Audio/Baseball2";
}

/// <summary>
/// 音乐名字
/// </summary>
public static class AudioName {
    public static string Baseball = "Baseball";
    public static string Baseball2 = "Baseball2";
}
