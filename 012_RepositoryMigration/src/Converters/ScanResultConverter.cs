/*
 * Converts one scan result and everything under it in a fixed order. Every version's
 * ConvertScanResult runs first, then the scan result and its settings are stored. Next the VFS
 * entity goes through a VfsConverter, followed by each issue and then each error through their own
 * converters. All child converters share this versions array, and each child Convert call clears
 * its own context when it finishes.
 */
using Repository.Migration.Converters.Abstract;
using Repository.Migration.Versions;

namespace Repository.Migration.Converters
{
    public sealed class ScanResultConverter<TDataType> : ConverterBase<ScanResultContext<TDataType>, TDataType>
    {
        public ScanResultConverter(ScanResultContext<TDataType> context, VersionBase<TDataType>[] versions) : base(context, versions)
        {
        }

        protected override void InnerConverter()
        {
            ScanResultContext<TDataType> context = Context;
            VersionBase<TDataType>[] versions = Versions;
            ActionContainer<TDataType> actions = Context.ActionContainer;

            foreach (VersionBase<TDataType> version in versions)
            {
                version.ConvertScanResult(context);
            }

            actions.StoreScanResult(context.ScanResultEntity.GetEntity());
            actions.StoreSettings(context.SettingsEntity.GetEntity());

            // context.VfsEntity itself serves as the VFS converter's context.
            VfsConverter<TDataType> vfsConverter = new VfsConverter<TDataType>(context.VfsEntity, versions);
            vfsConverter.Convert();

            foreach (IssueContext<TDataType> issueContext in context.IssueEntities)
            {
                IssueConverter<TDataType> issueConverter = new IssueConverter<TDataType>(issueContext, versions);
                issueConverter.Convert();
            }

            // Errors are always stored, whereas issues are stored only when a version reports a
            // change.
            foreach (ErrorContext<TDataType> errorContext in context.ErrorEntities)
            {
                ErrorConverter<TDataType> errorConverter = new ErrorConverter<TDataType>(errorContext, versions);
                errorConverter.Convert();
            }
        }
    }
}
