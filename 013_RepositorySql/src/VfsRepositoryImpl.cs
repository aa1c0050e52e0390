/*
 * Saves, replaces, queries and streams a scan result's virtual file system. Each one is a header
 * row plus node rows linked by VfsId. Add and update write the header and bulk-copy the nodes
 * inside one transaction on a context they own. The remaining methods are single queries through
 * UsingContextAsync, except GetVfsAsync and ReadScanResultVfsAsync, which hold their own context
 * open across the work.
 */
using LinqToDB;
using LinqToDB.Data;
using Messages.DataContracts.VFS;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Repository.Sql.DbModel;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Repository.Sql
{
    internal sealed class VfsRepositoryImpl : RepositoryImpl
    {
        public VfsRepositoryImpl(
            ILogger logger, DbContextFactory contextFactory) : base(logger, contextFactory) { }

        public async Task AddVfsAsync(Messages.DataContracts.VFS.Vfs vfs, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            // If any step throws before CommitAsync, disposing the uncommitted transaction rolls
            // it back, so the header row is never left without its nodes.
            await using var transaction = await context.BeginTransactionAsync(cancellationToken);

            await context.InsertAsync(new DbVfsEntity
            {
                Id = vfs.Id,
                ScanResultId = vfs.ScanResultId,
                RootNodePath = vfs.RootNodePath
            }, token: cancellationToken);

            // Every node is stamped with the parent's vfs.Id so it can later be found by VfsId.
            await context.BulkCopyAsync(
                vfs.Nodes.Select(x => DbVfsNodeEntity.ToDbConverter(x, vfs.Id)),
                cancellationToken);

            await transaction.CommitAsync(cancellationToken);
        }

        public async Task UpdateVfsAsync(Messages.DataContracts.VFS.Vfs vfs, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            await using var transaction = await context.BeginTransactionAsync(cancellationToken);

            // A row is deleted only if both Id and ScanResultId match. The fresh header and nodes
            // are then inserted inside the same transaction.
            await context.VfsEntities.ById(vfs.Id)
                .ByScanResultId(vfs.ScanResultId)
                .DeleteAsync(cancellationToken);

            await context.InsertAsync(new DbVfsEntity
            {
                Id = vfs.Id,
                ScanResultId = vfs.ScanResultId,
                RootNodePath = vfs.RootNodePath
            }, token: cancellationToken);

            await context.BulkCopyAsync(
                vfs.Nodes.Select(x => DbVfsNodeEntity.ToDbConverter(x, vfs.Id)),
                cancellationToken);

            await transaction.CommitAsync(cancellationToken);
        }

        /// <summary>
        /// Deletes every header row for this scan result in one statement.
        /// </summary>
        public Task DeleteVfsAsync(Guid scanResultId, CancellationToken cancellationToken = default)
            => UsingContextAsync(context
                => context.VfsEntities
                    .ByScanResultId(scanResultId)
                    .DeleteAsync(cancellationToken));

        public async Task<Vfs> GetVfsAsync(Guid scanResultId, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();

            // Without an ordering, FirstOrDefault takes whichever header the database returns
            // first if several share the scan result.
            var dbVfs = await context.VfsEntities
                .ByScanResultId(scanResultId)
                .FirstOrDefaultAsync(cancellationToken);

            if (dbVfs is null)
            {
                return null;
            }

            // Nodes are keyed by PhysicalPath, so the returned Vfs indexes them by physical
            // location rather than node path.
            var vfsNodes = await context.VfsNodeEntities.Where(x => x.VfsId == dbVfs.Id)
                .Select(DbVfsNodeEntity.FromDbExpression)
                .ToDictionaryAsync(x => x.PhysicalPath, cancellationToken);

            return new Vfs(dbVfs.Id, dbVfs.ScanResultId, dbVfs.RootNodePath, vfsNodes);
        }

        public Task<bool> VfsExistsAsync(Guid scanResultId, CancellationToken cancellationToken = default)
            => UsingContextAsync(context =>
                context.VfsEntities.ByScanResultId(scanResultId).AnyAsync(cancellationToken));

        /// <summary>
        /// Returns null when no node in that scan result has the given node path.
        /// </summary>
        public Task<string> GetVfsPhysicalPathByNodePathAsync(Guid scanResultId,
            string nodePath, CancellationToken cancellationToken = default)
            => UsingContextAsync(context => context.VfsNodeEntities.ByScanResultId(scanResultId)
                .Where(x => x.NodePath == nodePath)
                .Select(x => x.PhysicalPath)
                .FirstOrDefaultAsync(cancellationToken));

        public async Task ReadScanResultVfsAsync(Guid scanResultId,
            Stream stream, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();

            // Rows are pulled one at a time from the async enumerator and serialized as JSON into
            // the stream, so the whole node set is never held in memory. The context stays open
            // until writing finishes.
            await WriteJsonDataToStreamAsync(stream, context.VfsNodeEntities
                .ByScanResultId(scanResultId)
                .Select(DbVfsNodeEntity.FromDbExpression)
                .AsAsyncEnumerable()
                .GetAsyncEnumerator(cancellationToken),
                Common.Serialization.EntitySerializerJson.Serialize, cancellationToken);
        }
    }
}
