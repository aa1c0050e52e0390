/*
 * A version with no overrides, so every hook leaves the context unchanged.
 */
using Microsoft.Extensions.Logging;

namespace Repository.Migration.Versions
{
    public sealed class VersionEmpty<TDataType> : VersionBase<TDataType>
    {
        public VersionEmpty(ILogger logger) : base(logger)
        {
        }
    }
}
