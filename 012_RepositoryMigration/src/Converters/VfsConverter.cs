/*
 * Runs every version's ConvertVfs in array order on one VFS context, then stores the VFS entity
 * through the action container; ScanResultConverter creates one per scan result.
 */
using Repository.Migration.Converters.Abstract;
using Repository.Migration.Versions;

namespace Repository.Migration.Converters
{
    public class VfsConverter<TDataType> : ConverterBase<VfsContext<TDataType>, TDataType>
    {
        public VfsConverter(VfsContext<TDataType> context, VersionBase<TDataType>[] versions) : base(context, versions)
        {
        }

        protected override void InnerConverter()
        {
            VfsContext<TDataType> context = Context;
            VersionBase<TDataType>[] versions = Versions;
            ActionContainer<TDataType> actions = Context.ActionContainer;

            foreach (VersionBase<TDataType> version in versions)
            {
                version.ConvertVfs(context);
            }

            // The store happens even if every version left the entity unchanged.
            actions.StoreVfs(context.VfsEntity.GetEntity());
        }
    }
}
