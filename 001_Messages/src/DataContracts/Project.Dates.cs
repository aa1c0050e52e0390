using System;
using MessagePack;

namespace Messages.DataContracts
{
    /// <summary>
    /// When the project was last scanned and last synchronised (the repositories stamp both).
    /// </summary>
    public sealed partial class Project
    {
        [Key("lastScanDate")]
        public DateTime LastScanDate { get; set; }

        [Key("lastSyncDate")]
        public DateTime LastSyncDate { get; set; }
    }
}
