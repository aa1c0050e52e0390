/*
 * Maps a virtual file system and its nodes to two LinqToDB tables. Each DbVfsNodeEntity row points
 * to its DbVfsEntity through VfsId, and the Vfs association joins that column to Id.
 * FromDbExpression turns a node row into a Node, and ToDbConverter turns a Node back into a row
 * under a given Vfs id, copying the same six node fields both ways.
 */
using System.Linq.Expressions;
using LinqToDB.Mapping;
using Messages.DataContracts.VFS;

namespace Repository.Sql.DbModel
{
    /// <summary>
    /// The virtual file system of one scan result; its nodes are rows of VfsNodeEntity.
    /// </summary>
    [Table(Name = "VfsEntity")]
    internal sealed class DbVfsEntity
    {
        [PrimaryKey] public Guid Id { get; set; }
        [Column] public Guid ScanResultId { get; set; }
        [Column] public string RootNodePath { get; set; }

        public static void InitModel(EntityMappingBuilder<DbVfsEntity> builder)
        {
        }
    }

    /// <summary>
    /// One node of a Vfs, with the fields of the Node constructor; the three core sets are flags.
    /// </summary>
    [Table(Name = "VfsNodeEntity")]
    internal sealed class DbVfsNodeEntity
    {
        /// <summary>
        /// The key is the pair of VfsId and PhysicalPath. A physical path can appear only once
        /// within one Vfs, but the same path may appear again under another Vfs.
        /// </summary>
        [PrimaryKey(0)] public Guid VfsId { get; set; }
        [PrimaryKey(1)] public string PhysicalPath { get; set; }
        [Column] public string NodePath { get; set; }
        [Column] public IssueLevel MaxIssueLevel { get; set; }
        [Column] public ScanAppType ScanByCores { get; set; }
        [Column] public ScanAppType ScanningByCores { get; set; }
        [Column] public ScanAppType ScannedByCores { get; set; }

        /// <summary>
        /// With CanBeNull = false, LinqToDB joins Vfs with an inner join, so a query that uses Vfs
        /// drops any node whose VfsId has no Vfs row.
        /// </summary>
        [Association(ThisKey = nameof(VfsId), OtherKey = nameof(DbVfsEntity.Id), CanBeNull = false)]
        public DbVfsEntity Vfs { get; set; }

        /// <summary>
        /// This is an expression tree rather than a compiled delegate, so a LinqToDB query can take
        /// it as its projection.
        /// </summary>
        public static readonly Expression<Func<DbVfsNodeEntity, Node>> FromDbExpression =
            x => new Node(x.PhysicalPath, x.NodePath, x.MaxIssueLevel, x.ScanByCores, x.ScanningByCores, x.ScannedByCores);

        public static void InitModel(EntityMappingBuilder<DbVfsNodeEntity> builder)
        {
        }

        public static DbVfsNodeEntity ToDbConverter(Node x, Guid vfsId) => new DbVfsNodeEntity
        {
            VfsId = vfsId,
            PhysicalPath = x.PhysicalPath,
            NodePath = x.NodePath,
            MaxIssueLevel = x.MaxIssueLevel,
            ScanByCores = x.ScanByCores,
            ScanningByCores = x.ScanningByCores,
            ScannedByCores = x.ScannedByCores
        };
    }
}
