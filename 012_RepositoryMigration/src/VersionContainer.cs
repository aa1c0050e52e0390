/*
 * Holds the migration steps and exposes their count as MaxVersion; the constructor ignores all its
 * arguments and sets an empty array, so MaxVersion is zero.
 */
using AI.CredentialsContracts;
using Messages.Infrascture;
using Microsoft.Extensions.Logging;
using Repository.Migration.Versions;

namespace Repository.Migration
{
	public sealed class VersionContainer<TDataType>
	{
		public VersionContainer(ILogger logger, IInfrastructureConfiguration configuration, string password, ICredentialsProvider credentialsProvider)
		{
			Versions = new VersionBase<TDataType>[0];
		}
		public int MaxVersion => Versions.Length;

		public VersionBase<TDataType>[] Versions { get; }
	}
}
