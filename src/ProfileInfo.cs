/// <summary>
/// One player as the server reports it. id is the player's device id.
/// </summary>
public class ProfileInfo
{
    public string name;
    public int avatar;
    public int wins;
    public string device;
    public int rank;
    public string location;
    public string email;
    public int score;
    public string id;
}
