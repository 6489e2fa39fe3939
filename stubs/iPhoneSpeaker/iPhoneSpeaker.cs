// Stand-in for the iPhoneSpeaker plugin (routes audio to the loudspeaker): plain, the call does nothing.
public static class iPhoneSpeaker
{
    public static void ForceToSpeaker() { }
}
