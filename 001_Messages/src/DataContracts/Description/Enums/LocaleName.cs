/*
 * Byte locale names, numbered implicitly: En 0, Ru 1, Co 2.
 */
namespace Messages.DataContracts.Description.Enums
{
    public enum LocaleName : byte
    {
        En,
        Ru,
        Co
    }
}
