/*
 * Stores one project's data in a password-protected LiteDB file inside a per-project folder, and
 * offers reads and writes for the project record, scan settings, scan results, issues, scan
 * errors, VFS snapshots, discarded hashes, policy rules and issue statistics. The constructor
 * builds the paths, upgrades an existing file's format, opens the database and ensures the
 * indexes. UpgradeDatabase later migrates the stored schema on a copy of the file and swaps the
 * copy in. Most public methods check the disposed flag, then lock on the DataBase instance, and
 * run multi-record writes inside one LiteDB transaction. Scan results form a chain through
 * PreviousScanResultId, and issue queries, group deletion and cleanup all walk that chain.
 */
using LiteDB;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.DataContracts.VFS.Infrastructure;
using Messages.DataContracts.ScanSettings;
using ScanError = Messages.DataContracts.ScanError.Abstract.ScanError;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Repository.Common.Entities;
using Repository.Common.Entities.Abstract;
using Repository.LiteDB.Entities;
using Repository.LiteDB.Helpers;
using Repository.Migration;
using Repository.Migration.Converters;
using Repository.Migration.Converters.Abstract;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Messages.DataContracts.Validation;
using Utilities.Common.Extensions;
using MessagePack;

namespace Repository.LiteDB
{
    public sealed partial class LiteProjectRepository : IProjectRepository
    {
	    /// <summary>
	    /// Supplies MaxVersion and the ordered Versions list for UpgradeDatabase, which skips as
	    /// many entries as the stored UserVersion, so the entries from index UserVersion onward are
	    /// the steps still to run.
	    /// </summary>
	    private readonly VersionContainer<byte[]> _versionContainer;

	    /// <summary>
	    /// Zero while open. Dispose raises it with Interlocked, and the methods treat any non-zero
	    /// value as disposed, either returning quietly or throwing ObjectDisposedException
	    /// depending on the method.
	    /// </summary>
	    private int _disposed;
	    private readonly ILogger _logger;

	    public Guid ProjectId { get; private set; }

	    /// <summary>
	    /// The database file "project_data" inside DirectoryPath. UpgradeDatabase also uses this
	    /// path plus "_" as its temporary copy.
	    /// </summary>
	    private string DataBasePath { get; set; }
	    /// <summary>
	    /// RepositoryFolder joined with the project id, so each project has its own folder and
	    /// DeleteProjectInternal can remove all of its data at once.
	    /// </summary>
	    private string DirectoryPath { get; set; }

	    /// <summary>
	    /// Every locked method uses this instance as its monitor. PrepareDataBase replaces it after
	    /// an upgrade, so locks taken after that point use the new object.
	    /// </summary>
	    private LiteDatabase DataBase { get; set; }
	    private string Password { get; set; }
	    private string RepositoryFolder { get; set; }

	    /// <summary>
	    /// Opens the repository as soon as it is built, so a new instance is ready for queries. The
	    /// file is created by LiteDB if it does not exist yet.
	    /// </summary>
	    public LiteProjectRepository(ILogger logger, VersionContainer<byte[]> versionContainer, string repositoryFolder, string password, Guid projectId)
        {
	        _logger = logger;
	        // The store's payloads are LZ4 MessagePack, the form the migration (012) reads back.
	        EntitySerializer.UseCompression = true;
	        _versionContainer = versionContainer;
	        ProjectId = projectId;
	        Password = password;
	        RepositoryFolder = repositoryFolder;

	        // The "N" format writes the GUID as 32 hex digits without hyphens, and that string is
	        // the folder name.
	        DirectoryPath = Path.Combine(RepositoryFolder, ProjectId.ToString("N"));
			DataBasePath = Path.Combine(DirectoryPath, "project_data");

			PrepareDataBase();
		}

		/// <summary>
		/// Upgrades the file format on the path before any LiteDatabase handle is opened on it. It
		/// then opens the file with the password and ensures the query indexes. UpgradeDatabase
		/// calls it again to reopen the swapped-in file.
		/// </summary>
		private void PrepareDataBase()
		{
			UpgradeDatabaseIfNeeded(DataBasePath, Password);
			DataBase = new LiteDatabase("filename=" + DataBasePath + ";password=" + Password);

			SetIndexes();
		}

		/// <summary>
		/// Migrates stored data to the newest schema version. The live file is closed and copied,
		/// the converter runs on the copy, and the copy replaces the original only if the
		/// conversion finished. For example, with a stored version of 2 and a MaxVersion of 5, the
		/// converter gets Versions.Skip(2), and the copy's UserVersion is set to 5.
		/// </summary>
		public void UpgradeDatabase()
		{
			var version = DataBase.UserVersion;

			// If the file is already at or above MaxVersion, it stays open and untouched.
			if (version >= _versionContainer.MaxVersion)
			{
				return;
			}

			// The live handle is closed before copying, so the file can be copied now and
			// overwritten by the move later.
			DataBase.Dispose();

			var tempDatabaseName = DataBasePath + "_";
			// The copy overwrites any leftover temporary file from an earlier attempt.
			DataBasePath.AsPath().CopyFile(tempDatabaseName.AsPath(), true);

			var isUpgraded = false;
			var canConvert = true;
			try
			{

				using var tempDataBase = new LiteDatabase("filename=" + tempDatabaseName + ";password=" + Password);
				// The descriptions database sits in RepositoryFolder, shared across projects
				// rather than in this project's folder. It supplies issue metadata to the
				// converter actions.
				using var descriptionDataBase = new LiteDatabase("filename=" + Path.Combine(RepositoryFolder, "descriptions") + ";password=" + Password);

				SetIndexes(tempDataBase);

				// If the copy has no record for ProjectId, canConvert becomes false, nothing is
				// converted, and the finally block removes the whole project folder.
				if (CanConvert(tempDataBase, out canConvert))
				{
					CreateConverter((ushort)version, tempDataBase, descriptionDataBase).Convert();
					tempDataBase.UserVersion = (ushort)_versionContainer.MaxVersion;
					isUpgraded = true;
				}
			}
			finally
			{
				// canConvert stays true when CanConvert was never reached, for example when
				// opening one of the databases threw. In that case the project folder is kept
				// and the original file is reopened.
				if (!canConvert)
				{
					// On this path DataBase is not reopened, so the handle disposed above stays
					// assigned.
					DirectoryPath.AsPath().TryDelete(false);

					_logger.LogWarning($"Deleted data for invalid created project '{ProjectId}'");
				}
				else
				{
					if (isUpgraded)
					{
						// Only a finished conversion replaces the original file. If the conversion
						// threw, the copy is deleted and the original is reopened unchanged.
						tempDatabaseName.AsPath().MoveFile(DataBasePath.AsPath(), true);
					}
					else
					{
						File.Delete(tempDatabaseName);
					}

					PrepareDataBase();
				}
			}

		}

		/// <summary>
		/// Both results come from the same test, whether the ProjectEntity with ProjectId exists in
		/// the given database, so the return value and isValid always agree.
		/// </summary>
		private bool CanConvert(LiteDatabase tempDatabase, out bool isValid)
		{
			var isValidInternal = false;

			var entity = GetCollection<ProjectEntity>(tempDatabase).FindById(ProjectId);

			if (entity != null)
			{
				isValidInternal = true;
			}

			isValid = entity != null;
			return isValidInternal;
		}

		/// <summary>
		/// Builds the converter from the project, its settings and a context for each scan result,
		/// plus the write-back actions. The settings ids are read directly from the stored LZ4
		/// MessagePack payloads, because the converter works on raw byte data.
		/// </summary>
		private ProjectConverter<byte[]> CreateConverter(ushort currentVersion, LiteDatabase tempDatabase, LiteDatabase descriptionDataBase)
		{
			var actionContainer = CreateActions(tempDatabase, descriptionDataBase);

			var projectCollection = GetCollection<ProjectEntity>(tempDatabase);
			var settingsCollection = GetCollection<SettingsEntity>(tempDatabase);
			var vfsCollection = GetCollection<VfsEntity>(tempDatabase);
			var issueCollection = GetCollection<IssueEntity>(tempDatabase);
			var errorCollection = GetCollection<ScanErrorEntity>(tempDatabase);

			// This Select is lazy, so its queries run when the converter enumerates it, while
			// tempDatabase is still open inside UpgradeDatabase's using scope. Each scan result
			// payload is read as a map, and its "SettingsId" entry selects the settings record.
			var scanResults = GetCollection<ScanResultEntity>(tempDatabase).FindAll().Select(p =>
				new ScanResultContext<byte[]>(p, settingsCollection.FindById(
						Guid.Parse(
							MessagePackSerializer
								.Deserialize<Dictionary<string, object>>(p.Data, MessagePackSerializer.DefaultOptions.WithCompression(MessagePackCompression.Lz4Block))["SettingsId"].ToString()
							))!,
					vfsCollection.FindOne(Query.EQ("ScanResultId", p.Id)),
					issueCollection.Find(Query.EQ("ScanResultId", p.Id), 0, int.MaxValue),
					errorCollection.Find(Query.EQ("ScanResultId", p.Id), 0, int.MaxValue),
					actionContainer));

			var project = projectCollection.FindById(ProjectId)!;
			// The project payload is read as an array, and element 2 holds the settings id as
			// text.
			var settingsId = Guid.Parse(MessagePackSerializer.Deserialize<object[]>(project.Data,
				MessagePackSerializer.DefaultOptions.WithCompression(MessagePackCompression.Lz4Block))[2].ToString());
			var settings = settingsCollection.FindById(settingsId)!;


			// Drops the steps the stored data has already passed, so only the later version steps
			// are handed to the converter.
			var versions = _versionContainer.Versions.Skip(currentVersion).ToArray();

			return new ProjectConverter<byte[]>(new ProjectContext<byte[]>(project, settings, scanResults, actionContainer), versions);
		}

		/// <summary>
		/// Wraps the database collections in callbacks, so the converter can write through them
		/// without referring to LiteDB types. Each update callback casts the untyped entity to its
		/// collection's entity type. The VFS callback ignores null, and the metadata callback reads
		/// from the descriptions database.
		/// </summary>
		private static ActionContainer<byte[]> CreateActions(LiteDatabase dataBase, LiteDatabase descriptionDataBase)
		{
			// EnsureIndex adds only missing indexes, so repeating it here does not duplicate the
			// ones set earlier.
			SetIndexes(dataBase);

			var projectCollection = GetCollection<ProjectEntity>(dataBase);
			var settingsCollection = GetCollection<SettingsEntity>(dataBase);
			var vfsCollection = GetCollection<VfsEntity>(dataBase);
			var issueCollection = GetCollection<IssueEntity>(dataBase);
			var errorCollection = GetCollection<ScanErrorEntity>(dataBase);
			var scanResultCollection = GetCollection<ScanResultEntity>(dataBase);
			var issueStatisticCollection = GetCollection<IssueStatisticEntity>(dataBase);

			var issueMetadataCollection = GetCollection<IssueMetadataEntity>(descriptionDataBase);

			return new ActionContainer<byte[]>(
				entity => projectCollection.Update((ProjectEntity)entity),
				entity => settingsCollection.Update((SettingsEntity)entity),
				entity => scanResultCollection.Update((ScanResultEntity)entity),
				entity =>
				{
					if (entity != null)
					{
						vfsCollection.Update((VfsEntity)entity);
					}
				},
				entity => issueCollection.Update((IssueEntity)entity!),
				entities => issueCollection.Update(entities.Select(item => (IssueEntity)item)!),
				entity => errorCollection.Update((ScanErrorEntity)entity!),
				entities => errorCollection.Update((IEnumerable<ScanErrorEntity>)entities!),
				entities => issueStatisticCollection.Insert(entities.Select(IssueStatisticEntity.FromObject)),
				(Guid scanResultId) =>
				{
					// Returns only the predecessors' ids, not the starting id. For a chain C to B
					// to A that starts at C, the result is [B, A]. A missing start, or a link to a
					// missing record, ends the walk.
					var scanResult=scanResultCollection.FindById(scanResultId)?.ToObject();
					var scanResults = new List<ScanResult>();

					while (scanResult != null && scanResult.PreviousScanResultId.HasValue)
					{
						var id = scanResult.PreviousScanResultId.Value;
						scanResult = scanResultCollection.FindById(id)?.ToObject();
						if (scanResult != null)
						{
							scanResults.Add(scanResult);
						}
					}

					return scanResults.Select(x => x.Id).ToArray();
				},
				scanResultIds =>
				{
					// Gathers the issues of all the given scan results in one In query.
					var issues = issueCollection.Find(Query.In("ScanResultId", new BsonArray(scanResultIds.Select(x => new BsonValue(x))))).ToArray();

					return issues;
				},
				() => issueMetadataCollection.FindAll().Select(p => p.ToObject()).ToArray()
			);
		}

		private void SetIndexes()
		{
			SetIndexes(DataBase);
		}

		/// <summary>
		/// Indexes the fields the query methods filter on: ProjectId for scan results, ScanResultId
		/// for issues, errors and VFS, Data for discarded hashes, and Hash for hash sequences.
		/// </summary>
		private static void SetIndexes(LiteDatabase dataBase)
		{
			var scanResultEntityCollection = GetCollection<ScanResultEntity>(dataBase);
			scanResultEntityCollection.EnsureIndex(x => x.ProjectId);

			var issuesCollection = GetCollection<IssueEntity>(dataBase);
			issuesCollection.EnsureIndex(x => x.ScanResultId);

			var scanErrorsCollection = GetCollection<ScanErrorEntity>(dataBase);
			scanErrorsCollection.EnsureIndex(x => x.ScanResultId);

			var vfsCollection = GetCollection<VfsEntity>(dataBase);
			vfsCollection.EnsureIndex(x => x.ScanResultId);

			var discardedHashCollection = GetCollection<DiscardedHashEntity>(dataBase);
			discardedHashCollection.EnsureIndex(x => x.Data);

			var hashSequenceCollection = GetCollection<HashSequenceEntity>(dataBase);
			hashSequenceCollection.EnsureIndex(x => x.Hash);
		}

		/// <summary>
		/// The format upgrade runs only for an existing file, because a new project's file is
		/// created fresh when it is opened. CollectObjects runs in both cases.
		/// </summary>
		private static void UpgradeDatabaseIfNeeded(string databasePath, string password)
		{
			if (File.Exists(databasePath))
			{
				LiteDatabaseExtensions.Upgrade(databasePath, password);
			}
			FileSystemHelpers.CollectObjects();
		}

		private ILiteCollection<T> GetCollection<T>()
		{
			return GetCollection<T>(DataBase);
		}

		/// <summary>
		/// The collection name is the entity type's name, the same string as the nameof(...) used
		/// in the other methods, so both ways of looking up a collection reach the same data.
		/// </summary>
		private static ILiteCollection<T> GetCollection<T>(LiteDatabase database)
		{
			return database.GetCollection<T>(typeof(T).Name);
		}

		/// <summary>
		/// Returns null both when the repository is disposed and when no project record exists.
		/// Unlike most of the getters here, it does not throw.
		/// </summary>
		public Project? GetProject()
		{
			Project? project = null;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					project = GetCollection<ProjectEntity>()
						.FindById(ProjectId)
						?.ToObject();
				}
			}

			return project;
		}

		public bool UpdateProject(Project project)
		{
			// A non-zero result from ValidateName marks the name as invalid, and the method
			// returns false without writing anything.
			if (ProjectValidator.ValidateName(project.Name) != 0)
			{
				return false;
			}

			var result = false;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ProjectEntity>(nameof(ProjectEntity));
					// LiteDB's Update returns false when no document has the entity's id, so the
					// result reports whether a record was actually replaced.
					result = collection.Update(ProjectEntity.FromObject(project));
				}
			}
			else
			{
				return false;
			}
			return result;
		}

		/// <summary>
		/// Reads the stored project, changes only its name and writes it back, all under the lock,
		/// so other writers cannot interleave between the read and the write.
		/// </summary>
		public bool UpdateProjectName(string projectName)
		{
			if (ProjectValidator.ValidateName(projectName) != 0)
			{
				return false;
			}

			bool result;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = GetCollection<ProjectEntity>();

					var project = collection.FindById(ProjectId).ToObject();
					project.Name = projectName;

					result = collection.Update(ProjectEntity.FromObject(project));
				}
			}
			else
			{
				return false;
			}

			return result;
		}

		public void UpdateProjectScanDate(Project project)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ProjectEntity>(nameof(ProjectEntity));

					// The timestamp is set on the caller's object before it is saved, so the
					// caller sees the new UTC date as well.
					project.LastScanDate = DateTime.Now.ToUniversalTime();
					collection.Update(ProjectEntity.FromObject(project));
				}
			}
		}

		/// <summary>
		/// Compares only against this repository's own project name, using ordinal string
		/// inequality. For example, if the stored name is "Alpha", "Alpha" gives false and "alpha"
		/// gives true. It also gives false when the repository is disposed.
		/// </summary>
		public bool IsProjectNameAvailable(string projectName)
		{
			bool nameNotFound;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var project = GetCollection<ProjectEntity>()
						.FindById(ProjectId).ToObject();

					nameNotFound = project.Name != projectName;
				}
			}
			else
			{
				return false;
			}
			return nameNotFound;
		}

		public IReadOnlyCollection<string> GetFilePatterns()
		{
			IReadOnlyCollection<string> filePatterns;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					filePatterns = (GetCollection<ProjectEntity>()
						.FindById(ProjectId)?.ToObject())!.FilePatterns;
				}
			}
			else
			{
				// When disposed, this returns an empty list instead of throwing.
				return Array.Empty<string>();
			}
			return filePatterns;
		}

		public void UpdateFilePatterns(IReadOnlyCollection<string> filePatterns)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = GetCollection<ProjectEntity>();

					var project = collection.FindById(ProjectId).ToObject();
					project.FilePatterns = filePatterns;
					collection.Update(ProjectEntity.FromObject(project));
				}
			}
		}

		/// <summary>
		/// Disposes first, so the database handle is released before the folder is recursively
		/// deleted. The instance cannot be used afterwards.
		/// </summary>
		public void DeleteProjectInternal()
		{
			Dispose();
			DirectoryPath.AsPath().DeleteDirectory(true);
			FileSystemHelpers.CollectObjects();
		}

		public IReadOnlyCollection<string> GetDiscardedIssueHashes()
		{
			IReadOnlyCollection<string> ignoredIssueHashes;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					ignoredIssueHashes = DataBase.GetCollection<DiscardedHashEntity>(nameof(DiscardedHashEntity))
						.FindAll()
						.Select(p => p.Data)
						.ToArray();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return ignoredIssueHashes;
		}

		public void AddDiscardedIssueHash(string hash)
		{
			// Null or empty hashes are ignored, even on a disposed repository, before the disposed
			// check can throw.
			if (string.IsNullOrEmpty(hash))
			{
				return;
			}
			if (_disposed != 0)
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}

			lock (DataBase)
			{
				var discardedHashCollection = DataBase.GetCollection<DiscardedHashEntity>(nameof(DiscardedHashEntity));
				// The Exists check means a hash that is already stored is not added a second time.
				// Each new entry gets a random Id.
				if (!discardedHashCollection.Exists(Query.EQ("Data", hash)))
				{
					discardedHashCollection.Insert(new DiscardedHashEntity
					{
						Id = Guid.NewGuid(),
						Data = hash
					});
				}
			}
		}

		/// <summary>
		/// Adds every non-empty hash that is not already stored, inside one transaction that is
		/// committed after the loop.
		/// </summary>
		public void AddDiscardedIssueHashes(IReadOnlyCollection<string> hashes)
		{
			if (_disposed != 0)
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}

			lock (DataBase)
			{
				var discardedHashCollection = DataBase.GetCollection<DiscardedHashEntity>(nameof(DiscardedHashEntity));


				using (var transaction = DataBase.BeginTransaction())
				{
					foreach (var hash in hashes)
					{
						if (string.IsNullOrEmpty(hash))
						{
							continue;
						}

						if (!discardedHashCollection.Exists(Query.EQ("Data", hash)))
						{
							discardedHashCollection.Insert(new DiscardedHashEntity
							{
								Id = Guid.NewGuid(),
								Data = hash
							});
						}
					}

					transaction.Commit();
				}
			}
		}

		public void DeleteDiscardedIssueHash(string hash)
		{
			if (string.IsNullOrEmpty(hash))
			{
				return;
			}
			if (_disposed != 0)
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}

			lock (DataBase)
			{
				var discardedHashCollection = DataBase.GetCollection<DiscardedHashEntity>(nameof(DiscardedHashEntity));
				// DeleteMany removes every document whose Data equals the hash, so duplicate
				// entries are removed too.
				discardedHashCollection.DeleteMany(Query.EQ("Data", hash));
			}
		}

		/// <summary>
		/// Skips null or empty entries and commits all the deletions in one transaction.
		/// </summary>
		public void DeleteDiscardedIssueHashes(IReadOnlyCollection<string> hashes)
		{
			if (_disposed != 0)
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}

			lock (DataBase)
			{
				var discardedHashCollection = DataBase.GetCollection<DiscardedHashEntity>(nameof(DiscardedHashEntity));
				using (var transaction = DataBase.BeginTransaction())
				{
					foreach (var hash in hashes)
					{
						if (string.IsNullOrEmpty(hash))
						{
							continue;
						}

						discardedHashCollection.DeleteMany(Query.EQ("Data", hash));
					}

					transaction.Commit();
				}
			}
		}

		#region ScanSettings

		public void AddScanSettings(ScanSettings settings)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<SettingsEntity>(nameof(SettingsEntity));

					collection.Insert(SettingsEntity.FromObject(settings));
				}
			}
		}
		public void DeleteScanSettings(Guid settingsId)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<SettingsEntity>(nameof(SettingsEntity));

					collection.Delete(settingsId);
				}
			}
		}
		///<inheritdoc />
		public void DeleteScanSettings(ScanSettings settings)
		{
			// Deletes by the settings' Id only, so the other fields of the passed object do not
			// affect the result.
			DeleteScanSettings(settings.Id);
		}

		public void UpdateScanSettings(ScanSettings settings)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<SettingsEntity>(nameof(SettingsEntity));

					// Updates by the given id. If no such record exists, nothing is inserted.
					collection.Update(settings.Id, SettingsEntity.FromObject(settings));
				}
			}
		}

		public ScanSettings? GetScanSettings(Guid settingsId)
		{
			ScanSettings? settings;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<SettingsEntity>(nameof(SettingsEntity));

					settings = collection.FindById(settingsId)?.ToObject();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return settings;
		}
		#endregion

		#region ScanResults

		/// <summary>
		/// The scan result and its settings are inserted in one transaction, so neither is
		/// committed without the other.
		/// </summary>
		public void AddScanResult(ScanResult scanResult, ScanSettings scanSettings)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));
					var settingsCollection = DataBase.GetCollection<SettingsEntity>(nameof(SettingsEntity));

					using (var transaction = DataBase.BeginTransaction())
					{
						collection.Insert(ScanResultEntity.FromObject(scanResult));
						settingsCollection.Insert(SettingsEntity.FromObject(scanSettings));
						transaction.Commit();
					}
				}
			}
		}

		public void DeleteScanResult(ScanResult scanResult, bool deleteGroup = false)
		{
			DeleteScanResult(scanResult.Id, deleteGroup);
		}
		/// <summary>
		/// With deleteGroup set, it deletes the result and every predecessor reached through
		/// PreviousScanResultId. For a chain C to B to A, deleting C removes all three. Otherwise
		/// only the given id is deleted.
		/// </summary>
		public void DeleteScanResult(Guid scanResultId, bool deleteGroup = false)
		{
			if (_disposed != 0)
			{
				return;
			}
			lock (DataBase)
			{
				using (var transaction = DataBase.BeginTransaction())
				{
					var scanResultIds = deleteGroup ? GetScanResultChainInteranl(scanResultId).Select(x => (BsonValue)x).ToArray() : new BsonValue[] { scanResultId };
					InnerDeleteScanResult(scanResultIds, deleteGroup);

					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Keeps the newest maxScanResultsCount results by ScanDate and deletes the rest. For
		/// example, 5 results with a limit of 3 removes the 2 oldest. The oldest kept result that
		/// pointed at a deleted one takes over the deleted results' live issues and their VFS scan
		/// flags, and becomes the start of its chain.
		/// </summary>
		public void CleanUpScanResults(int maxScanResultsCount)
		{
			if (_disposed != 0)
			{
				return;
			}
			lock (DataBase)
			{
				using (var transaction = DataBase.BeginTransaction())
				{
					var scanResults = GetScanResults();
					if (scanResults.Count <= maxScanResultsCount)
					{
						// The early return leaves the transaction uncommitted, but nothing has
						// been written by then.
						return;
					}

					var scanResultsToDelete = scanResults.OrderBy(p => p.ScanDate).Take(scanResults.Count - maxScanResultsCount).ToArray();
					var scanResultIds = scanResultsToDelete.Select(p => (BsonValue)p.Id).ToArray();

					// The list to delete is sorted oldest first, so Last() is the newest deleted
					// result, and leftScanResult is the kept result that pointed at it. With a
					// limit of 0, every result is deleted and no such successor exists.
					var leftScanResult = scanResults.FirstOrDefault(p => p.PreviousScanResultId == scanResultsToDelete.Last().Id);
					if (leftScanResult != null)
					{
						var issueCollection = DataBase.GetCollection<IssueEntity>(nameof(IssueEntity));
						// Issues already marked obsolete in leftScanResult are not moved, so
						// InnerDeleteScanResult removes them along with their deleted owners.
						var issues = issueCollection.Find(Query.And(Query.In("ScanResultId", scanResultIds), Query.Not("ObsoleteInScanResultId", leftScanResult.Id))).ToArray();
						var updatedIssues = new List<IssueEntity>(issues.Length);
						foreach (var issueEntity in issues)
						{
							var issue = issueEntity.ToObject();
							issue.ScanResultId = leftScanResult.Id;

							updatedIssues.Add(IssueEntity.FromObject(issue));
						}

						issueCollection.Update(updatedIssues);

						var vfsCollection = DataBase.GetCollection<VfsEntity>(nameof(VfsEntity));
						var targetVfsEntities = vfsCollection.Find(Query.In("ScanResultId", scanResultIds)).ToArray().Select(p => p.ToObject()).ToArray();
						var vfs = vfsCollection.FindOne(Query.EQ("ScanResultId", leftScanResult.Id)).ToObject();

						// Only nodes with some ScannedByCores flags are offered as sources, so
						// nodes that were never scanned cannot clear the flags of a kept node.
						var scannedNodes = targetVfsEntities.SelectMany(p => p.Nodes).Where(p => p.ScannedByCores != ScanAppType.None).ToArray();
						foreach (var node in vfs.Nodes)
						{
							CopyNodeProperties(scannedNodes, node);
						}

						var scannedRelative = targetVfsEntities.SelectMany(p => p.RelativeNodes.Values).Where(p => p.ScannedByCores != ScanAppType.None).ToArray();
						foreach (var node in vfs.RelativeNodes.Values)
						{
							CopyNodeProperties(scannedRelative, node);
						}

						vfsCollection.Update(VfsEntity.FromObject(vfs));

						var scanResultCollection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));
						// Clearing the link makes leftScanResult the end of its chain, so chain
						// walks no longer reach the deleted ids.
						leftScanResult.PreviousScanResultId = null;
						scanResultCollection.Update(ScanResultEntity.FromObject(leftScanResult));
					}

					InnerDeleteScanResult(scanResultIds, false);
					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Finds the first earlier node whose Hash matches by UnsafeEquals and copies its scan-by
		/// and scanned-by core flags onto the node. If nothing matches, the node is left unchanged.
		/// The search is linear for each node.
		/// </summary>
		private void CopyNodeProperties(IReadOnlyCollection<Node> previousVfsNodes, Node node)
		{
			var previousNode = previousVfsNodes.FirstOrDefault(p => p.Hash.UnsafeEquals(node.Hash));
			if (previousNode == null)
			{
				return;
			}

			node.ShouldScanByCore(previousNode.ScanByCores);
			node.SetScannedByCore(previousNode.ScannedByCores);
		}

		/// <summary>
		/// The caller must already hold the lock and an open transaction. Removes the given results
		/// by _id, together with their VFS and errors. When not deleting a whole group, it resets
		/// IsOldInScanResultId on issues whose ObsoleteInScanResultId is one of the deleted ids, so
		/// those issues count as live again in the surviving results. Then it deletes the issues
		/// owned by the deleted results.
		/// </summary>
		private void InnerDeleteScanResult(ICollection<BsonValue> scanResultIds, bool deleteGroup)
		{
			var scanResultCollection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));
			var vfsCollection = DataBase.GetCollection<VfsEntity>(nameof(VfsEntity));
			var issueCollection = DataBase.GetCollection<IssueEntity>(nameof(IssueEntity));
			var errorCollection = DataBase.GetCollection<ScanErrorEntity>(nameof(ScanErrorEntity));

			scanResultCollection.DeleteMany(Query.In("_id", scanResultIds));
			vfsCollection.DeleteMany(Query.In("ScanResultId", scanResultIds));
			errorCollection.DeleteMany(Query.In("ScanResultId", scanResultIds));

			if (!deleteGroup)
			{
				var issues = issueCollection.Find(Query.In("ObsoleteInScanResultId", scanResultIds)).ToArray();
				var updatedIssues = new List<IssueEntity>(issues.Length);
				foreach (var issue in issues)
				{
					var issueBase = issue.ToObject();
					issueBase.IsOldInScanResultId = null;
					updatedIssues.Add(IssueEntity.FromObject(issueBase));
				}
				issueCollection.Update(updatedIssues);
			}

			issueCollection.DeleteMany(Query.In("ScanResultId", scanResultIds));

			// LongCount covers every scan result in the file, not only this project's. Related
			// files are cleared only once none remain.
			if (scanResultCollection.LongCount() == 0)
			{
				var relatedFilesCollection = DataBase.GetCollection<ScanRelatedFilesEntity>(nameof(ScanRelatedFilesEntity));
				relatedFilesCollection.DeleteAll();
			}
		}

		public void UpdateScanResult(ScanResult? scanResult)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));

					collection.Update(scanResult.Id, ScanResultEntity.FromObject(scanResult));
				}
			}
		}

		/// <summary>
		/// A read-modify-write that replaces only the Statistic field and leaves the rest of the
		/// stored result as it was.
		/// </summary>
		public void UpdateScanResultStatistic(Guid scanResultId, ScanResultStatistic statistic)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));

					var scanResult = collection.FindById(scanResultId).ToObject();
					scanResult.Statistic = statistic;
					collection.Update(scanResultId, ScanResultEntity.FromObject(scanResult));
				}
			}
		}

		public void UpdateScanProgress(Guid scanResultId, ScanProgress progress)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));

					var scanResult = collection.FindById(scanResultId).ToObject();
					// Only Progress changes. The rest of the record is written back as it was read
					// under the lock.
					scanResult.Progress = progress;

					collection.Update(scanResultId, ScanResultEntity.FromObject(scanResult));
				}
			}
		}

		/// <summary>
		/// The scan result and its settings are updated in one transaction, so either both updates
		/// are committed or neither is.
		/// </summary>
		public void UpdateScanResult(ScanResult scanResult, ScanSettings scanSettings)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));
					var settingsCollection = DataBase.GetCollection<SettingsEntity>(nameof(SettingsEntity));

					using (var transaction = DataBase.BeginTransaction())
					{
						collection.Update(scanResult.Id, ScanResultEntity.FromObject(scanResult));
						settingsCollection.Update(scanSettings.Id, SettingsEntity.FromObject(scanSettings));
						transaction.Commit();
					}
				}
			}
		}

		public void UpdateScanResultDate(ScanResult scanResult)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					// The date is set on the caller's object before it is saved, so the caller and
					// the store hold the same UTC value.
					scanResult.ScanDate = DateTime.Now.ToUniversalTime();

					var collection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));
					collection.Update(scanResult.Id, ScanResultEntity.FromObject(scanResult));
				}
			}
		}

		/// <summary>
		/// Returns null when the id is not found, and throws ObjectDisposedException when the
		/// repository is disposed.
		/// </summary>
		public ScanResult GetScanResult(Guid scanResultId)
		{
			ScanResult? scanResult;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));
					scanResult = collection.FindById(scanResultId)?.ToObject();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return scanResult;
		}
		/// <summary>
		/// Picks the result with the latest ScanDate, sorted in memory, from every result in the
		/// collection. Returns null when the collection is empty.
		/// </summary>
		public ScanResult? GetLastScanResult()
		{
			if (_disposed != 0)
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			var scanResultCollection = Enumerable.Empty<ScanResultEntity?>();
			lock (DataBase)
			{
				scanResultCollection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity))
					.FindAll();
			}
			return scanResultCollection.Select(x => x!.ToObject()).OrderByDescending(x => x.ScanDate).FirstOrDefault();
		}

		/// <summary>
		/// Returns this project's most recent result other than the given one, by ScanDate. This is
		/// not necessarily the result that PreviousScanResultId points to. The Where call repeats
		/// the exclusion in memory.
		/// </summary>
		public ScanResult? GetPreviousScanResult(Guid scanResultId)
		{
			if (_disposed != 0)
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			var scanResultCollection = Enumerable.Empty<ScanResultEntity?>();
			lock (DataBase)
			{
				scanResultCollection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity))
					.Find(Query.And(Query.EQ("ProjectId", ProjectId), Query.Not("Id", scanResultId)));

			}
			return scanResultCollection.Where(x => x!.Id != scanResultId).Select(x => x!.ToObject()).OrderByDescending(x => x.ScanDate)
				.FirstOrDefault();
		}

		public IReadOnlyCollection<ScanResult> GetScanResults()
		{
			IReadOnlyCollection<ScanResult> scanResults;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					// Filters on the indexed ProjectId field and converts the results to an array
					// while still inside the lock.
					scanResults = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity))
						.Find(Query.EQ("ProjectId", ProjectId))
						.Select(x => x.ToObject())
						.ToArray();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return scanResults;
		}

		/// <summary>
		/// Returns the result followed by its predecessors, newest link first. If the starting id
		/// is missing, the list holds one null entry. If a link points at a missing record, a null entry ends the
		/// list.
		/// </summary>
		public IReadOnlyCollection<ScanResult> GetScanResultChain(Guid scanResultId)
		{
			IReadOnlyCollection<ScanResult> scanResults;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var scanResult = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity))
												.FindById(scanResultId)?.ToObject();

					var scanResultChain = new List<ScanResult?>() { scanResult };

					while (scanResult?.PreviousScanResultId != null)
					{
						var previousScanResultId = (Guid)scanResult.PreviousScanResultId;

						scanResult = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity))
												.FindById(previousScanResultId)?.ToObject();

						scanResultChain.Add(scanResult);
					}

					scanResults = scanResultChain;
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}

			return scanResults;
		}

		/// <summary>
		/// Upsert inserts a new document or replaces the one with the same key, so calling it
		/// repeatedly stays idempotent.
		/// </summary>
		public void UpsertScanRelatedFiles(ScanRelatedFiles scanRelatedFiles)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ScanRelatedFilesEntity>(nameof(ScanRelatedFilesEntity));

					collection.Upsert(ScanRelatedFilesEntity.FromObject(scanRelatedFiles));
				}
			}
		}

		public bool DeleteScanRelatedFiles(ScanRelatedFiles scanRelatedFiles)
		{
			return DeleteScanRelatedFiles(scanRelatedFiles.ProjectId);
		}

		/// <summary>
		/// Returns true when at least one document matching projectId was removed, and false when
		/// none matched or the repository is disposed.
		/// </summary>
		public bool DeleteScanRelatedFiles(Guid projectId)
		{
			if (_disposed != 0)
			{
				return false;
			}

			lock (DataBase)
			{
				var collection = DataBase.GetCollection<ScanRelatedFilesEntity>(nameof(ScanRelatedFilesEntity));
				return collection.DeleteMany(Query.EQ("ProjectId", projectId)) > 0;
			}
		}

		public ScanRelatedFiles? GetScanRelatedFiles(Guid projectId)
		{
			ScanRelatedFiles? scanRelatedFiles;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var resultCollection = DataBase.GetCollection<ScanRelatedFilesEntity>(nameof(ScanRelatedFilesEntity))
						.Find(Query.EQ("ProjectId", projectId));

					// If several documents match projectId, only the first one is returned.
					scanRelatedFiles = resultCollection.FirstOrDefault()?.ToObject();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return scanRelatedFiles;
		}
		#endregion

		#region Issues
		public void AddIssue(IssueBase issue)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<IssueEntity>(nameof(IssueEntity));
					// The counter is assigned before the insert, so it is stored with the issue.
					UpdateCounter(issue);

					collection.Insert(IssueEntity.FromObject(issue));
				}
			}
		}

		/// <summary>
		/// Each issue gets its counter and is inserted inside one transaction, so a failure partway
		/// through commits none of them.
		/// </summary>
		public void AddIssues(IReadOnlyCollection<IssueBase> issues)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<IssueEntity>(nameof(IssueEntity));

					using (var transaction = DataBase.BeginTransaction())
					{
						foreach (var issue in issues)
						{
							UpdateCounter(issue);
							collection.Insert(IssueEntity.FromObject(issue));
						}
						
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Maps issue.Id to a stable integer kept in HashSequenceEntity. A known Id reuses its
		/// stored number, and a new Id gets the auto-assigned number from the insert. For example,
		/// two issues with the same Id share one counter, and the next new Id gets the next number.
		/// The caller must hold the lock.
		/// </summary>
		private void UpdateCounter(IssueBase issue)
		{
			var collection = DataBase.GetCollection<HashSequenceEntity>(nameof(HashSequenceEntity));
			var entity = collection.FindOne(Query.EQ("Hash", issue.Id));
			issue.Counter = entity?.Id ?? collection.Insert(new HashSequenceEntity { Hash = issue.Id }).AsInt32;
		}

		public void DeleteIssue(Guid issueId)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<IssueEntity>(nameof(IssueEntity));

					collection.Delete(issueId);
				}
			}
		}

		public void DeleteIssue(IssueBase issue)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					// Deletes by InternalId, not Id. Monitor locks are reentrant, so the nested
					// lock inside DeleteIssue(Guid) does not block.
					DeleteIssue(issue.InternalId);
				}
			}
		}

		public void UpdateIssue(IssueBase issue)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<IssueEntity>(nameof(IssueEntity));
					collection.Update(IssueEntity.FromObject(issue));
				}
			}
		}

		public void UpdateIssues(IReadOnlyCollection<IssueBase> issues)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<IssueEntity>(nameof(IssueEntity));

					using (var transaction = DataBase.BeginTransaction())
					{
						foreach (var issue in issues)
						{
							// Each issue replaces the stored document with the same key, and all
							// the updates are committed together.
							collection.Update(IssueEntity.FromObject(issue));
						}

						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Returns the issues that belong to the result or any of its predecessors and are not
		/// marked obsolete within that chain. For example, in a chain C to B to A, an issue added
		/// in A and made obsolete in C is left out for C but included for B, whose chain is B and
		/// A.
		/// </summary>
		public IReadOnlyCollection<IssueBase> GetIssues(Guid scanResultId)
		{
			IReadOnlyCollection<IssueBase> issues;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var scanResultIds = GetScanResultChainInteranl(scanResultId).Select(x => (BsonValue)x).ToArray();
					var query = Query.And(Query.In("ScanResultId", scanResultIds),
						Query.Or(Query.EQ("ObsoleteInScanResultId", BsonValue.Null), LiteDatabaseExtensions.NotIn("ObsoleteInScanResultId", scanResultIds)));

					issues = DataBase.GetCollection<IssueEntity>(nameof(IssueEntity))
						.Find(query)
						.Select(p => p.ToObject())
						.ToArray();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}

			return issues;
		}

		public IssueBase? GetIssue(Guid issueId)
		{
			IssueBase? issue;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					// Matches with a query on the "Id" field and returns the first match, whereas
					// GetIssueById looks up the document's primary key.
					issue = GetCollection<IssueEntity>()
						.Find(Query.EQ("Id", issueId))
						.FirstOrDefault()?.ToObject();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return issue;
		}

		public IssueBase? GetIssueById(Guid issueId)
		{
			IssueBase? issue;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					issue = GetCollection<IssueEntity>()
						.FindById(issueId)?.ToObject();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return issue;
		}

		/// <summary>
		/// Applies the same chain-and-not-obsolete filter as GetIssues, then keeps only issues
		/// whose stored ApprovalState is the enum name Approval or AutoApproval.
		/// </summary>
		public IReadOnlyCollection<IssueBase> GetApprovedIssues(Guid scanResultId)
		{
			IReadOnlyCollection<IssueBase> issues;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var scanResultIds = GetScanResultChainInteranl(scanResultId).Select(x => (BsonValue)x).ToArray();
					var actualIssuesQuery = Query.And(Query.In("ScanResultId", scanResultIds),
						Query.Or(Query.EQ("ObsoleteInScanResultId", BsonValue.Null), LiteDatabaseExtensions.NotIn("ObsoleteInScanResultId", scanResultIds)));
					var query = Query.And(actualIssuesQuery,
						Query.Or(Query.EQ("ApprovalState", IssueApprovalState.Approval.ToString()),
							Query.EQ("ApprovalState", IssueApprovalState.AutoApproval.ToString())));

					issues = DataBase.GetCollection<IssueEntity>(nameof(IssueEntity))
						.Find(query)
						.Select(p => p.ToObject())
						.ToArray();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}

			return issues;
		}
		#endregion

		#region ScanError

		public void AddScanError(ScanError error)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ScanErrorEntity>(nameof(ScanErrorEntity));

					collection.Insert(ScanErrorEntity.FromObject(error));
				}
			}
		}

		public void AddScanErrors(IReadOnlyCollection<ScanError> errors)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ScanErrorEntity>(nameof(ScanErrorEntity));

					using (var transaction = DataBase.BeginTransaction())
					{
						foreach (var error in errors)
						{
							collection.Insert(ScanErrorEntity.FromObject(error));
						}

						transaction.Commit();
					}
				}
			}
		}

		public IReadOnlyCollection<ScanError> GetScanErrors(Guid scanResultId)
		{
			IReadOnlyCollection<ScanError> inconclusiveErrors;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					inconclusiveErrors = DataBase.GetCollection<ScanErrorEntity>(nameof(ScanErrorEntity))
						.Find(Query.EQ("ScanResultId", scanResultId))
						.Select(x => x.ToObject()).ToArray();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}

			return inconclusiveErrors;
		}

		/// <summary>
		/// Replaces all of a result's errors: it deletes the old ones and inserts the new list in
		/// one transaction, so the errors are never left half-replaced.
		/// </summary>
		public void UpdateScanErrors(Guid scanResultId, IReadOnlyCollection<ScanError> errors)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<ScanErrorEntity>(nameof(ScanErrorEntity));

					using (var transaction = DataBase.BeginTransaction())
					{
						collection.DeleteMany(Query.EQ("ScanResultId", scanResultId));

						foreach (var error in errors)
						{
							collection.Insert(ScanErrorEntity.FromObject(error));
						}

						transaction.Commit();
					}
				}
			}
		}

		#endregion

		#region VFS
		public void AddVFS(Vfs vfs)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<VfsEntity>(nameof(VfsEntity));

					collection.Insert(VfsEntity.FromObject(vfs));
				}
			}
		}

		public void UpsertVFS(Vfs vfs)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<VfsEntity>(nameof(VfsEntity));

					collection.Upsert(VfsEntity.FromObject(vfs));
				}
			}
		}

		public void UpdateVFS(Vfs vfs)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<VfsEntity>(nameof(VfsEntity));

					collection.Update(VfsEntity.FromObject(vfs));
				}
			}
		}

		public void DeleteVFS(Guid scanResultId)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<VfsEntity>(nameof(VfsEntity));
					// Removes every VFS snapshot linked to the scan result, not just the first
					// one.
					collection.DeleteMany(Query.EQ("ScanResultId", scanResultId));
				}
			}
		}

		public Vfs? GetVFS(Guid scanResultId)
		{
			Vfs? vfs;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					// If several snapshots share the scan result id, only the first match is
					// returned.
					vfs = DataBase.GetCollection<VfsEntity>(nameof(VfsEntity))
							   .Find(Query.EQ("ScanResultId", scanResultId))
							   .FirstOrDefault()?.ToObject();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return vfs;
		}

		public bool VfsExists(Guid scanResultId)
		{
			bool isVfsExists;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					isVfsExists = DataBase.GetCollection<VfsEntity>(nameof(VfsEntity))
										   .Exists(Query.EQ("ScanResultId", scanResultId));
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}

			return isVfsExists;
		}
		#endregion

		/// <summary>
		/// Interlocked.Increment returns 1 to only one caller, so the database is closed once even
		/// if Dispose is called several times or from several threads.
		/// </summary>
		public void Dispose()
		{
			if (Interlocked.Increment(ref _disposed) == 1)
			{
				DataBase?.Dispose();
				FileSystemHelpers.CollectObjects();
			}
		}

		/// <summary>
		/// Returns the starting id followed by each predecessor id. An id whose record is missing
		/// is still added, and the walk stops there. For example, if C points to B and B is not
		/// stored, the result is [C, B]. A missing start gives [start]. The caller must hold the
		/// lock.
		/// </summary>
		private IReadOnlyCollection<Guid> GetScanResultChainInteranl(Guid scanResultId)
		{
			var scanResultIds = new List<Guid> { scanResultId };

			var scanResult = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity))
				.FindById(scanResultId)?.ToObject();

			var previousScanResultId = scanResult?.PreviousScanResultId;
			while (previousScanResultId != null)
			{
				var id = (Guid)previousScanResultId;
				scanResultIds.Add(id);

				scanResult = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity))
					.FindById(id)?.ToObject();

				previousScanResultId = scanResult?.PreviousScanResultId;
			}

			return scanResultIds;
		}

		/// <summary>
		/// Stores one rules entity per project. Upsert replaces earlier rules, and GetPoliciesRules
		/// reads them back by ProjectId.
		/// </summary>
		public void SavePoliciesRules(string rules)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<PoliciesRulesEntity>(nameof(PoliciesRulesEntity));

					collection.Upsert(PoliciesRulesEntity.FromObject(rules, ProjectId));
				}
			}
		}

		public string GetPoliciesRules()
		{
			string rules;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<PoliciesRulesEntity>(nameof(PoliciesRulesEntity));

					var entity = collection.FindById(ProjectId);

					// Returns null when no rules have been saved for the project.
					rules = entity?.ToObject();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return rules;
		}

		public void AddIssueStatistic(IssueStatistic statistic)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<IssueStatisticEntity>(nameof(IssueStatisticEntity));

					collection.Insert(IssueStatisticEntity.FromObject(statistic));
				}
			}
		}

		/// <summary>
		/// All the statistics are inserted in one transaction that is committed after the loop.
		/// </summary>
		public void AddIssueStatistics(IReadOnlyCollection<IssueStatistic> statistics)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<IssueStatisticEntity>();

					using (var transaction = DataBase.BeginTransaction())
					{
						foreach (var statistic in statistics)
						{
							collection.Insert(IssueStatisticEntity.FromObject(statistic));
						}

						transaction.Commit();
					}
				}
			}
		}

		public IssueStatistic? GetIssueStatistic(Guid scanResultId, IssueBase issue)
		{
			BsonExpression? query;
			IssueStatistic? statistic;

			if (_disposed == 0)
			{
				lock (DataBase)
				{
					// A statistic is identified by the scan result, the issue class, type, level,
					// approval state and suppression flag. The enum values are compared by their
					// names as stored.
					query = Query.And(Query.EQ("ScanResultId", scanResultId),
						Query.And(Query.EQ("Class", issue.IssueType.ToString()),
						Query.And(Query.EQ("Type", issue.Type),
						Query.And(Query.EQ("Level", issue.Level.ToString()),
						Query.And(Query.EQ("State", issue.ApprovalState.ToString()),
							Query.EQ("IsSuppressed", issue.IsSuppressed))))));

					statistic = GetCollection<IssueStatisticEntity>().Find(query)
						?.FirstOrDefault()?.ToObject();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return statistic;
		}

		public void UpdateIssueStatistic(IssueStatistic statistic)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var collection = DataBase.GetCollection<IssueStatisticEntity>(nameof(IssueStatisticEntity));

					collection.Update(IssueStatisticEntity.FromObject(statistic));
				}
			}
		}

		/// <summary>
		/// The scan result and all the statistic inserts and updates are committed together in one
		/// transaction.
		/// </summary>
		public void UpdateIssueStatistics(IReadOnlyCollection<IssueStatistic> forInsert, IReadOnlyCollection<IssueStatistic> forUpdate, ScanResult scanResult)
		{
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var scanCollection = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity));
					var statisticsCollection = DataBase.GetCollection<IssueStatisticEntity>(nameof(IssueStatisticEntity));

					using (var transaction = DataBase.BeginTransaction())
					{
						//update ScanResult issue channges
						scanCollection.Update(scanResult.Id, ScanResultEntity.FromObject(scanResult));

						foreach (var statistic in forInsert)
						{
							statisticsCollection.Insert(IssueStatisticEntity.FromObject(statistic));
						}

						foreach (var statistic in forUpdate)
						{
							statisticsCollection.Update(IssueStatisticEntity.FromObject(statistic));
						}

						transaction.Commit();
					}
				}
			}
		}

		public IReadOnlyCollection<IssueStatisticByLevel>? GetIssueStatisticsByLevel(IReadOnlyCollection<Guid> scanResultIds, bool? rejected, bool? isSuppressed)
		{
			BsonExpression? query;
			IReadOnlyCollection<IssueStatisticByLevel?>? statistics;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					query = Query.In("ScanResultId", new BsonArray(scanResultIds.Select(x => new BsonValue(x))));

					if (rejected != null)
					{
						// A null value for rejected applies no state filter. True keeps only
						// Discard, and false keeps every state except Discard. isSuppressed
						// filters the same way, only when it has a value.
						query = rejected == true
							? Query.And(query, Query.EQ("State", IssueApprovalState.Discard.ToString()))
							: Query.And(query, Query.Not("State", IssueApprovalState.Discard.ToString()));
					}

					if (isSuppressed.HasValue)
					{
						query = Query.And(query, Query.EQ("IsSuppressed", isSuppressed.Value));
					}
						
					// The grouping runs in memory, by scan result and level, summing Count. For
					// example, two stored entries for result S at the same level with counts 3 and
					// 4 give one entry for S with 7.
					statistics= GetCollection<IssueStatisticEntity>().Find(query).GroupBy(x => new { x.ScanResultId, x.Level }).Select( x => new IssueStatisticByLevel(x.Key.ScanResultId, x.Key.Level, x.Sum(y => y.Count)))
						.ToReadOnlyCollection();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return statistics;
		}

		/// <summary>
		/// Walks forward from the given result, at each step taking the first result of the same
		/// project whose PreviousScanResultId points at the current one. For example, if B follows
		/// A and C follows B, starting at A gives [A, B, C]. An unknown id is returned alone.
		/// </summary>
		public IReadOnlyCollection<Guid>? GetNextScanResultIds(Guid scanResultId)
		{
			IReadOnlyCollection<Guid>? readOnlyCollection;
			if (_disposed == 0)
			{
				lock (DataBase)
				{
					var scanResult = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity))
											  .FindById(scanResultId)?.ToObject();

					if (scanResult == null)
					{
						return new[] { scanResultId }.ToReadOnlyCollection();
					}
					var scanResults = DataBase.GetCollection<ScanResultEntity>(nameof(ScanResultEntity))
											  .Find(Query.EQ("ProjectId", scanResult.ProjectId)).Select(x => x.ToObject()).ToArray();

					var result = new List<ScanResult?>() { scanResult };

					while (scanResult != null)
					{
						scanResult = scanResults.FirstOrDefault(x => x.PreviousScanResultId == scanResult.Id);
						if (scanResult != null)
						{
							result.Add(scanResult);
						}
					}
					readOnlyCollection = result.Select(x => x!.Id).ToReadOnlyCollection();
				}
			}
			else
			{
				throw new ObjectDisposedException(nameof(DataBase));
			}
			return readOnlyCollection;
		}

		public void UpsertIssueTypeKeyStatistic(Guid scanResultId, string[] keys)
		{
		}
    }
}
