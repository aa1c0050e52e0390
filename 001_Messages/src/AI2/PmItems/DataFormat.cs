/*
 * Lists the two data formats, with explicit values 0 and 1 that stay stable if the members are
 * reordered.
 */
namespace Messages.AI2.PmItems;

public enum DataFormat
{
    Regex = 0,
    Dsl = 1,
}
