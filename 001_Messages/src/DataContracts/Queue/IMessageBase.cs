/*
 * Contract for queue messages: each carries a settable Guid that ties it to one session.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

#endregion

namespace Messages.DataContracts.Queue
{
    public interface IMessageBase
    {
        Guid SessionId { get; set; }
    }
}
