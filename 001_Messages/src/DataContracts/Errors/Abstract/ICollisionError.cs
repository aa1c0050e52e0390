/*
 * Error that carries the two colliding paths, both of them settable.
 */
namespace Messages.DataContracts.Errors.Abstract
{
    public interface ICollisionError
    {
        string FirstPath { get; set; }

        string SecondPath { get; set; }
    }
}
