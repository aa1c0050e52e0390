namespace AI.ScanAgent.Common.Options
{
    /// <summary>
    /// The "ServerConnectSettings" section: the server's API address and the agent's access token.
    /// </summary>
    public class ServerConnectSettings
    {
        public string ApiUrl { get; set; }

        public string AccessToken { get; set; }
    }
}
