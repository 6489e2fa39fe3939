// Stand-in for ArabicFixerTool (Arabic text shaping for display): plain, the line comes back as given.
public static class ArabicFixerTool
{
    public static string FixLine(string str) => str;
}
