// Stand-in for the iPhoneSpeaker plugin (routes audio to the loudspeaker): plain, it only notes the call.
public static class iPhoneSpeaker
{
    public static bool ForcedToSpeaker { get; private set; }

    public static void ForceToSpeaker() => ForcedToSpeaker = true;
}
