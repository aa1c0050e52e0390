/*
 * Runs every version's ConvertError in array order on one error context, so each version sees the
 * changes made by earlier ones, then passes the resulting error entity to the action container's
 * StoreError once.
 */
using Repository.Migration.Converters.Abstract;
using Repository.Migration.Versions;

namespace Repository.Migration.Converters
{
    public class ErrorConverter<TDataType> : ConverterBase<ErrorContext<TDataType>, TDataType>
    {
        public ErrorConverter(ErrorContext<TDataType> context, VersionBase<TDataType>[] versions) : base(context, versions)
        {
        }

        protected override void InnerConverter()
        {
            ErrorContext<TDataType> context = Context;
            VersionBase<TDataType>[] versions = Versions;
            ActionContainer<TDataType> actions = Context.ActionContainer;

            foreach (VersionBase<TDataType> version in versions)
            {
                version.ConvertError(context);
            }

            // The error is stored even when no version changed anything.
            actions.StoreError(context.ErrorEntity.GetEntity());
        }
    }
}
