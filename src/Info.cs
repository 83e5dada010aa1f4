/// <summary>
/// Platform suffix of the server's file names.
/// </summary>
public static class Info
{
#if UNITY_ANDROID
    public static string Platform = "Android";
#else
    public static string Platform = string.Empty;
#endif
}
