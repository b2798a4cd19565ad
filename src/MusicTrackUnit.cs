/// <summary>
/// Plain record of one music track's title, artist, link and label.
/// </summary>
public class MusicTrackUnit
{
    public string title;
    public string artist;
    public string link;
    public string label;
}
