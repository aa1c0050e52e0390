/*
 * Converts one issue context through every version, in array order, and stores the issue only if
 * at least one version's ConvertIssue returned true.
 */
using Repository.Migration.Converters.Abstract;
using Repository.Migration.Versions;

namespace Repository.Migration.Converters
{
    public class IssueConverter<TDataType> : ConverterBase<IssueContext<TDataType>, TDataType>
    {
        public IssueConverter(IssueContext<TDataType> context, VersionBase<TDataType>[] versions) : base(context, versions)
        {
        }

        protected override void InnerConverter()
        {
            IssueContext<TDataType> context = Context;
            VersionBase<TDataType>[] versions = Versions;
            ActionContainer<TDataType> actions = Context.ActionContainer;

            bool modified = false;

            foreach (VersionBase<TDataType> version in versions)
            {
                bool v = version.ConvertIssue(context);
                // Once modified is true it stays true, and every later version still runs on the
                // changed context. For example, results false, true, false give true.
                if (!modified) { modified = v; }
            }

            if (modified)
            {
                actions.StoreIssue(context.IssueEntity.GetEntity());
            }
        }
    }
}
