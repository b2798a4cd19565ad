// Stand-in for the device plugin that tells whether another app is playing music, which can't be
// had here: no other app plays music.
public static class AudioChecker
{
    public static bool IsMusicPlaying()
    {
        return false;
    }
}
