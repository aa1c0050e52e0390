/*
 * Read-only start settings for a service: an Int32 timeout and a scan target string.
 */
#region Usings

using System;
using System.Xml.Serialization;

#endregion

namespace Messages.Infrascture
{
    public interface IStartServiceSettings
    {
        Int32 RunTimeout { get; }
        String ScanTarget { get; }
    }
}
