/// <summary>
/// Reports whether an external music player is active; the check always answers false.
/// </summary>
public class ExternalMusicPlayer
{
    static bool checkMusicPlayer()
    {
        return false;
    }

    public static bool isPlaying
    {
        get
        {
            return checkMusicPlayer();
        }
    }
}
