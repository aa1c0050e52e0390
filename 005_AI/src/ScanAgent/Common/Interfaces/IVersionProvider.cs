namespace AI.ScanAgent.Common.Interfaces
{
    public interface IVersionProvider
    {
        /// <summary>
        /// Null when no installed client version is known, as in a development build.
        /// </summary>
        ClientVersion ClientVersion { get; }
    }

    public class ClientVersion
    {
        public string Version { get; set; }
    }
}
