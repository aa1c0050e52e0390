/*
 * Base type for result objects that VersionBase creates through new().
 */
namespace Repository.Migration.Results
{
    public abstract class ResultBase
    {
        protected ResultBase()
        {
        }
    }
}
