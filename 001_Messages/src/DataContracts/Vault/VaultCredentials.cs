/*
 * Holds an array of master key strings and one root token string.
 */
namespace Messages.DataContracts.Vault
{
    public class VaultCredentials
    {
        public string[] MasterKeys { get; set; }

        public string RootToken { get; set; }
    }
}
