/// <summary>
/// Addresses of the game server. BaseUrl is a setting, so every address follows it.
/// </summary>
public static class ApiList
{
    public static string BaseUrl = "http://localhost:8080/";

    /// <summary>
    /// Properties rather than stored strings, so every read is built from the current BaseUrl.
    /// </summary>
    public static string IsLoggedInUrl { get { return BaseUrl + "IsLoggedIn"; } }
    public static string GetProfileDataUrl { get { return BaseUrl + "GetProfileData"; } }
    public static string FetchLeaderboardUrl { get { return BaseUrl + "FetchLeaderboard"; } }
    public static string CustomSignUpUrl { get { return BaseUrl + "CustomSignUp"; } }
    public static string FbSignUpUrl { get { return BaseUrl + "FbSignUp"; } }
    public static string UpdateUserProfile { get { return BaseUrl + "UpdateUserProfile"; } }
    public static string UpdateBonusCollectStatus { get { return BaseUrl + "UpdateBonusCollectStatus"; } }
    public static string SaveUserWinsUrl { get { return BaseUrl + "SaveUserWins"; } }
    public static string ConfigUrl { get { return BaseUrl + "config.xml"; } }
}
