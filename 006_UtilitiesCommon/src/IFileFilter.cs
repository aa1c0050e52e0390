/*
 * Declares a single yes-or-no test of whether a path passes a filter.
 */
namespace Utilities.Common
{
    public interface IFileFilter
    {
        bool Match(string path);
    }
}
