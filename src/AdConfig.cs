/// <summary>
/// Serializable ad settings holding a version choice plus scene, application and channel
/// identifiers.
/// </summary>
[System.Serializable]
public class AdConfig
{
    public AdManager.AdConfigEnum AdVersion;
    public string SceneID;
    public string ApplicationID;
    public string ChannelID;
}
