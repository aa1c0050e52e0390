/*
 * Converts the global context by running every version's ConvertGlobal in array order on the same
 * context. It then stores two entities through the action container, global settings first and
 * Yara rules second.
 */
using Repository.Migration.Converters.Abstract;
using Repository.Migration.Versions;

namespace Repository.Migration.Converters
{
    public class GlobalConverter<TDataType> : ConverterBase<GlobalContext<TDataType>, TDataType>
    {
        public GlobalConverter(GlobalContext<TDataType> context, VersionBase<TDataType>[] versions) : base(context, versions)
        {
        }

        protected override void InnerConverter()
        {
            GlobalContext<TDataType> context = Context;
            VersionBase<TDataType>[] versions = Versions;
            ActionContainer<TDataType> actions = Context.ActionContainer;

            foreach (VersionBase<TDataType> version in versions)
            {
                version.ConvertGlobal(context);
            }

            // Both stores happen whether or not any version changed the entities, so an empty
            // versions array stores them unchanged.
            actions.StoreGlobalSettings(context.GlobalSettingsEntity.GetEntity());
            actions.StoreYaraRules(context.YaraRulesEntity.GetEntity());
        }
    }
}
