/*
 * Shared base for converters: each holds one context and an ordered versions array, and Convert
 * runs the subclass's InnerConverter before calling Clear on that context.
 */
using Repository.Migration.Versions;

namespace Repository.Migration.Converters.Abstract
{
    public abstract class ConverterBase<TContext, TDataType> where TContext : ContextBase
    {
        protected TContext Context { get; }
        protected VersionBase<TDataType>[] Versions { get; }

        /// <summary>
        /// The container's versions array is stored as given, not copied.
        /// </summary>
        public ConverterBase(TContext context, VersionContainer<TDataType> versionContainer) : this(context, versionContainer.Versions) { }

        public ConverterBase(TContext context, VersionBase<TDataType>[] versions)
        {
            Context = context;
            Versions = versions;
        }

        public void Convert()
        {
            InnerConverter();
            // There is no try/finally, so Clear is skipped if InnerConverter throws.
            Context.Clear();
        }

        protected abstract void InnerConverter();
    }
}
