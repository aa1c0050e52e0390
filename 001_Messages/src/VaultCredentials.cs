// ReSharper disable once CheckNamespace
namespace Messages
{
    /// <summary>
    /// Holds the master keys and root token as plain strings; no masking or protection happens
    /// here.
    /// </summary>
    public class VaultCredentials
    {
        public string[] MasterKeys { get; set; }

        public string RootToken { get; set; }
    }
}
