/*
 * Reports the running program's version only when the entry assembly has the expected name and its
 * product attribute matches. Any other program, or a missing attribute, gives a null client
 * version.
 */
using System.Reflection;
using AI.ScanAgent.Common.Interfaces;

namespace AI.ScanAgent.Common.Abstract
{
    /// <summary>
    /// Reads the client version from the informational version of the named product's assembly.
    /// </summary>
    public class VersionProvider : IVersionProvider
    {
        private readonly string _productName;
        private readonly string _assemblyName;

        public VersionProvider(string productName, string assemblyName)
        {
            _productName = productName;
            _assemblyName = assemblyName;
        }

        public ClientVersion ClientVersion
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly();
                // A null entry assembly also fails this comparison, so the property returns null
                // instead of throwing.
                if (assembly?.GetName().Name != _assemblyName)
                    return null;

                var version = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                var product = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
                // The version is cut at its first '+', so any build-metadata suffix is dropped.
                // For example, 1.2.3+abc gives 1.2.3, and a version without '+' is kept whole.
                return version == null || product != _productName ? null : new ClientVersion { Version = version.Split('+')[0] };
            }
        }
    }
}
