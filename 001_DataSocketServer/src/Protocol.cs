/// <summary>
/// URL schemes for the content server.
/// </summary>
public enum Protocol
{
    http,
}
