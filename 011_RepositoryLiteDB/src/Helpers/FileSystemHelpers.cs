using System;

namespace Repository.LiteDB.Helpers
{
    public static class FileSystemHelpers
    {
        // to make sure files are released after we finish our work with him
        public static void CollectObjects()
        {
            // Finalizers run only after collection, so waiting for them lets file handles close
            // before files are reused.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
