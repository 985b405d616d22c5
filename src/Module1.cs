/// <summary>
/// The program's string-hiding call. It hands the text back as it is: nothing is decoded.
/// </summary>
internal static class Module1
{
    public static string SERT(string text, int key) => text;
}
