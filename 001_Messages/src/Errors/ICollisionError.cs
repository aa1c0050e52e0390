/*
 * Error contract holding the pair of paths involved in one collision.
 */
using Messages.DataContracts;

namespace Messages.Errors
{
    public interface ICollisionError
    {
        string FirstPath { get; set; }
        string SecondPath { get; set; }
    }
}
