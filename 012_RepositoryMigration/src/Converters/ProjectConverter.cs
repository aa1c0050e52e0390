/*
 * Converts a project context, then its scan results. Every version's ConvertProject runs first,
 * then the project and settings entities are stored. After that, each scan result context gets its
 * own ScanResultConverter that shares this converter's versions array.
 */
using Repository.Migration.Converters.Abstract;
using Repository.Migration.Versions;

namespace Repository.Migration.Converters
{
    public class ProjectConverter<TDataType> : ConverterBase<ProjectContext<TDataType>, TDataType>
    {
        public ProjectConverter(ProjectContext<TDataType> context, VersionBase<TDataType>[] versions) : base(context, versions)
        {
        }

        protected override void InnerConverter()
        {
            ProjectContext<TDataType> context = Context;
            VersionBase<TDataType>[] versions = Versions;
            ActionContainer<TDataType> actions = Context.ActionContainer;

            foreach (VersionBase<TDataType> version in versions)
            {
                version.ConvertProject(context);
            }

            actions.StoreProject(context.ProjectEntity.GetEntity());
            actions.StoreSettings(context.SettingsEntity.GetEntity());

            // Scan results are converted only after the project is stored, and each child Convert
            // calls Clear on its own scan result context.
            foreach (ScanResultContext<TDataType> scanResultContext in context.ScanResultContexts)
            {
                ScanResultConverter<TDataType> scanResultConverter = new ScanResultConverter<TDataType>(scanResultContext, versions);
                scanResultConverter.Convert();
            }
        }
    }
}
