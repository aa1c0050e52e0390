/*
 * Versions are migration steps that override only the Convert hooks they need, since every default
 * does nothing. The ConvertIssue default returns false, so an issue is never stored because of a
 * version that does not override it. The two-parameter variant adds a Result object created once
 * in its constructor and never replaced. As a result, a version instance keeps one result across
 * all the contexts it processes.
 */
using Microsoft.Extensions.Logging;
using Repository.Migration.Results;

namespace Repository.Migration.Versions
{
    // bunaufgeteilt weil Versionen immer stateless sein sollen
    public abstract class VersionBase<T, TDataType> : VersionBase<TDataType> where T : ResultBase, new()
    {
        protected T Result { get; }

        public VersionBase(ILogger logger) : base(logger)
        {
            Result = new T();
        }
    }

    public abstract class VersionBase<TDataType>
    {
        protected ILogger _logger;

        public VersionBase(ILogger logger)
        {
            _logger = logger;
        }

        public virtual void ConvertGlobal(GlobalContext<TDataType> context)
        {
        }

        public virtual void ConvertProject(ProjectContext<TDataType> context)
        {
        }

        public virtual void ConvertScanResult(ScanResultContext<TDataType> context)
        {
        }

        public virtual void ConvertVfs(VfsContext<TDataType> context)
        {
        }

        public virtual bool ConvertIssue(IssueContext<TDataType> context)
        {
            return false;
        }

        public virtual void ConvertError(ErrorContext<TDataType> context)
        {
        }
    }
}
