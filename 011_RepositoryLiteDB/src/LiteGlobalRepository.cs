/*
 * Stores a LiteDB store's application-wide data: global settings, YARA and SAST rules, report
 * templates and parameters, PM patterns, and issue metadata and descriptions. Each kind lives in
 * its own file under one folder, opened with the given password, and each project gets its own
 * subfolder named by its Guid. The constructor fixes the order of work: it builds the project
 * repository factory, migrates the global files if the saved version is behind, then registers and
 * migrates the project folders. Most public methods open a fresh connection to one file, do their
 * work and dispose it. Issue metadata and description changes then raise events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LiteDB;
using Messages.AI2;
using Messages.DataContracts;
using Messages.DataContracts.Common;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Report;
using Messages.DataContracts.ScanSettings;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Repository.Common.Entities;
using Repository.LiteDB.Entities;
using Repository.LiteDB.Helpers;
using Repository.Migration;
using Repository.Migration.Converters;
using Repository.Migration.Converters.Abstract;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Repository.LiteDB
{
    public partial class LiteGlobalRepository : IGlobalRepository
    {
        /// <summary>
        /// Static, so every instance shares one set of project repositories, keyed by project id.
        /// It is cleared only when a new, empty store is created. Over a non-empty folder, a second
        /// instance would find the same ids already present and PrepareProjects would throw.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, IProjectRepository> ProjectsDictionary =
            new ConcurrentDictionary<Guid, IProjectRepository>();

        /// <summary>
        /// Creates the per-project repositories for subfolders of the same folder, using the same
        /// logger, versions and password.
        /// </summary>
        private readonly IProjectRepositoryFactory Factory;
        private ILogger _logger;
        /// <summary>
        /// Goes into every connection string built by GetConnection, for global files and project
        /// files alike.
        /// </summary>
        private string _password;
        private string _repositoryFolder;
        /// <summary>
        /// MaxVersion is the version this build writes. Versions is the ordered list of migration
        /// steps, and CreateConverter skips into it by the saved version.
        /// </summary>
        private VersionContainer<byte[]> _versionContainer;

        public LiteGlobalRepository(ILogger logger, VersionContainer<byte[]> versionContainer, string databaseFolder,
            string password)
        {
            _logger = logger;
            // The store's payloads are LZ4 MessagePack, the form the migration (012) reads back.
            EntitySerializer.UseCompression = true;
            _versionContainer = versionContainer;
            _password = password;

            _repositoryFolder = databaseFolder;

            // The factory must exist before PrepareProjects, which asks it for one repository per
            // project folder. UpgradeDatabaseIfNeeded may also clear the shared dictionary that
            // PrepareProjects then fills.
            Factory = new LiteProjectRepositoryFactory(logger, versionContainer, _repositoryFolder, _password);
            UpgradeDatabaseIfNeeded();

            PrepareProjects();
        }

        /// <summary>
        /// Each database is a plain file with no extension directly inside the repository folder.
        /// The project subfolders sit beside them.
        /// </summary>
        private string _settingsDB => Path.Combine(_repositoryFolder, "settings");
        private string _yaraDB => Path.Combine(_repositoryFolder, "yara");
        private string _sastDB => Path.Combine(_repositoryFolder, "sast");
        private string _templatesDB => Path.Combine(_repositoryFolder, "templates");
        private string _patternsDB => Path.Combine(_repositoryFolder, "patterns");
        private string _descriptionDb => Path.Combine(_repositoryFolder, "descriptions");

        /// <summary>
        /// Raised by the metadata and description write methods only after the write's connection
        /// has been disposed. Handlers therefore run after the change has been written.
        /// </summary>
        public event EventHandler<ReadOnlyEventArgs<IssueBaseMetadata>> IssueMetadataUpserted;
        public event EventHandler<ReadOnlyEventArgs<IssueTypeKey>> IssueMetadataDeleted;

        public event EventHandler<ReadOnlyEventArgs<IssueDescriptionBase>> IssueDescriptionUpserted;
        public event EventHandler<ReadOnlyEventArgs<IssueTypeKey>> IssueDescriptionDeleted;

        /// <summary>
        /// Makes the folder usable before projects are loaded. A missing or empty folder becomes a
        /// fresh store stamped with the newest version. Otherwise the settings, yara, templates and
        /// patterns files are each passed to LiteDatabaseExtensions.Upgrade if present, and then
        /// the versioned migration runs. The sast and descriptions files are not passed to Upgrade
        /// here.
        /// </summary>
        private void UpgradeDatabaseIfNeeded()
        {
            var path = _repositoryFolder;

            if (!Directory.Exists(path) || !Directory.EnumerateFileSystemEntries(path).Any())
            {
                // Database directory not found or empty. Create new global storage
                Directory.CreateDirectory(path);

                // A new store has nothing to migrate, so it is stamped with MaxVersion at once and
                // UpgradeDatabase will later find nothing to do.
                SetCurrentVersion(_versionContainer.MaxVersion);

                // Drops repositories left in the shared dictionary by an earlier instance, because
                // the new folder has no projects.
                ProjectsDictionary.Clear();
            }
            else
            {
                if (File.Exists(_settingsDB))
                {
                    LiteDatabaseExtensions.Upgrade(_settingsDB, _password);
                }

                if (File.Exists(_yaraDB))
                {
                    LiteDatabaseExtensions.Upgrade(_yaraDB, _password);
                }

                if (File.Exists(_templatesDB))
                {
                    LiteDatabaseExtensions.Upgrade(_templatesDB, _password);
                }

                if (File.Exists(_patternsDB))
                {
                    LiteDatabaseExtensions.Upgrade(_patternsDB, _password);
                }

                FileSystemHelpers.CollectObjects();

                UpgradeDatabase();
            }
        }

        /// <summary>
        /// Migrates the settings and yara files from the version in the "version" file up to
        /// MaxVersion. The work is done on copies, so the live files stay untouched until
        /// conversion has finished. Example: saved 2 and MaxVersion 5 runs the steps after the
        /// first two, swaps the copies in, and writes 5. A missing version file reads as 0, so
        /// every step runs whenever MaxVersion is above 0.
        /// </summary>
        public void UpgradeDatabase()
        {
            var currentVersion = _versionContainer.MaxVersion;
            var savedVersion = GetCurrentVersion();

            // A saved version of -1 is left alone, as is one equal to or above MaxVersion.
            if (savedVersion < currentVersion && savedVersion != -1)
            {
                // upgrade required
                var tempSettingsDatabase = CreateTempDatabase(_settingsDB);
                var tempYaraDatabase = CreateTempDatabase(_yaraDB);

                var settingsDb = GetConnection(tempSettingsDatabase);
                var yaraDb = GetConnection(tempYaraDatabase);

                // The finally block closes both files even if a step throws. The exception then
                // propagates before the Move calls, so the originals and the version file stay as
                // they were, and the "_" copies are overwritten on the next attempt.
                try
                {
                    CreateConverter(savedVersion, settingsDb, yaraDb).Convert();
                }
                finally
                {
                    settingsDb?.Dispose();
                    yaraDb?.Dispose();
                }

                // The copies replace the originals only after both connections are disposed. The
                // version is written last, so a failure during the swap leaves the old version
                // number and the migration runs again.
                Move(tempSettingsDatabase, _settingsDB);
                Move(tempYaraDatabase, _yaraDB);

                SetCurrentVersion(currentVersion);
            }
        }

        /// <summary>
        /// File.Move fails if the destination exists, so an existing destination is deleted first.
        /// </summary>
        private static void Move(string source, string destination)
        {
            if (File.Exists(destination))
            {
                File.Delete(destination);
            }

            File.Move(source, destination);
        }

        private static string CreateTempDatabase(string path)
        {
            var destination = path + "_";
            if (File.Exists(path))
            {
                File.Copy(path, destination, true);
            }

            return destination;
        }

        /// <summary>
        /// The version file holds one Int32 in the machine's byte order, as written by
        /// SetCurrentVersion. A file shorter than four bytes makes BitConverter throw.
        /// </summary>
        private int GetCurrentVersion()
        {
            var path = Path.Combine(_repositoryFolder, "version");
            return !File.Exists(path) ? 0 : BitConverter.ToInt32(File.ReadAllBytes(path), 0);
        }

        private void SetCurrentVersion(int version)
        {
            File.WriteAllBytes(Path.Combine(_repositoryFolder, "version"), BitConverter.GetBytes(version));
        }

        /// <summary>
        /// Despite its name, currentVersion receives the saved version, which is the number of
        /// steps already applied. Skip drops those steps and leaves the pending ones in order.
        /// </summary>
        private GlobalConverter<byte[]> CreateConverter(int currentVersion, LiteDatabase settingsDb, LiteDatabase yaraDb)
        {
            var actionContainer = CreateActions(settingsDb, yaraDb);

            // Each file holds at most one entity of interest. Settings may be null when the file
            // has none, while yara falls back to an entity built from an empty string.
            var settingsEntity = GetCollection<GlobalSettingsEntity>(settingsDb).FindAll().FirstOrDefault();
            var yaraEntity = GetCollection<YaraRulesEntity>(yaraDb).FindAll().FirstOrDefault() ??
                             YaraRulesEntity.FromObject("");

            var versions = _versionContainer.Versions.Skip(currentVersion).ToArray();

            return new GlobalConverter<byte[]>(new GlobalContext<byte[]>(settingsEntity, yaraEntity, actionContainer),
                versions);
        }

        /// <summary>
        /// Builds the write-back callbacks the converter uses to store converted settings and yara
        /// entities into the temp copies. They capture collections of connections that
        /// UpgradeDatabase disposes right after Convert, so they are only valid during conversion.
        /// </summary>
        private ActionContainer<byte[]> CreateActions(LiteDatabase settingsDb, LiteDatabase yaraDb)
        {
            var settingsCollection = GetCollection<GlobalSettingsEntity>(settingsDb);
            var yaraCollection = GetCollection<YaraRulesEntity>(yaraDb);

            return new ActionContainer<byte[]>(entity =>
            {
                // The cast to object makes this a reference null check that ignores any ==
                // operator defined on the entity type. Null results are simply not written.
                if ((object) entity != null)
                {
                    settingsCollection.Upsert(entity.Id, (GlobalSettingsEntity) entity);
                }
            }, entity =>
            {
                if ((object) entity != null)
                {
                    yaraCollection.Upsert(entity.Id, (YaraRulesEntity) entity);
                }
            });
        }

        /// <summary>
        /// Every call opens a new LiteDatabase on the file with the instance password. Callers own
        /// the result and dispose it, mostly through using.
        /// </summary>
        private LiteDatabase GetConnection(string filename)
        {
            return new LiteDatabase($"filename={filename};password={_password}");
        }

        private ILiteCollection<T> GetCollection<T>(LiteDatabase database)
        {
            // Each collection is named after the entity type's short name. Renaming an entity
            // class would therefore point it at a different, empty collection in existing files.
            return database.GetCollection<T>(typeof(T).Name);
        }

        /// <summary>
        /// Gathers existing names that start with the normalized base name, ignoring case. The
        /// generator then tests its candidates against that set only. Example: base "web", existing
        /// "Web" and "web2" makes both candidates count as taken, while "other" is never loaded
        /// into the set.
        /// </summary>
        public string GetCorrectNameForNewProject(string initialName)
        {
            var basisProjectName = ProjectCreationHelper.GetNormalizedProjectName(initialName);
            // GetProjects calls GetProject on every registered repository, so this and the two
            // existence checks below touch every project.
            var projects = GetProjects().Where(x => x.Name.StartsWith(basisProjectName, StringComparison.OrdinalIgnoreCase))
                .Select(x => x.Name)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            return ProjectCreationHelper.GenerateNameForNewProject(basisProjectName, name => projects.Contains(name));
        }

        public bool IsProjectExists(string projectName)
        {
            return GetProjects().Any(x => x.Name.OrdinalIgnoreCaseEquals(projectName));
        }

        /// <summary>
        /// Used when renaming: the project's own id is ignored, so keeping its current name is not
        /// reported as a clash.
        /// </summary>
        public bool IsProjectExistsExcludeProjectId(Guid projectId, string projectName)
        {
            return GetProjects().Any(x => x.Id != projectId && x.Name.OrdinalIgnoreCaseEquals(projectName));
        }

        /// <summary>
        /// Report parameters share the templates file with the report templates. The last stored
        /// record wins, and null is returned when there is none.
        /// </summary>
        public UserReportParameters GetReportParameters()
        {
            using var settingsDb = GetConnection(_templatesDB);
            return GetCollection<ReportParametersEntity>(settingsDb).FindAll()
                .Select(p => p.ToObject())
                .LastOrDefault();
        }

        public bool UpsertReportParameters(UserReportParameters parameters)
        {
            using var settingsDb = GetConnection(_templatesDB);
            var collection = GetCollection<ReportParametersEntity>(settingsDb);

            var entity = ReportParametersEntity.FromObject(parameters);
            // Giving the new entity the last record's id turns the upsert into a replacement. The
            // collection thus keeps one parameters record instead of growing.
            var oldEntity = collection.FindAll().LastOrDefault();
            if (oldEntity != null)
            {
                entity.Id = oldEntity.Id;
            }

            // LiteDB's Upsert returns true when it inserted and false when it updated, so true
            // here means no parameters existed before.
            return collection.Upsert(entity);
        }

        public IReadOnlyCollection<ReportTemplate> GetReportTemplates()
        {
            using var templateDb = GetConnection(_templatesDB);
            return GetCollection<ReportTemplateEntity>(templateDb).FindAll()
                .Select(p => p.ToObject())
                .ToArray();
        }

        public void UpsertReportTemplate(ReportTemplate template)
        {
            using var templateDb = GetConnection(_templatesDB);
            GetCollection<ReportTemplateEntity>(templateDb).Upsert(ReportTemplateEntity.FromObject(template));
        }

        /// <summary>
        /// Replaces the whole template set inside one transaction. If anything throws before
        /// Commit, disposing the uncommitted transaction rolls it back, and the old templates
        /// survive.
        /// </summary>
        public void SaveReportTemplates(IReadOnlyCollection<ReportTemplate> templates)
        {
            using var templateDb = GetConnection(_templatesDB);

            using var transaction = templateDb.BeginTransaction();

            var collection = GetCollection<ReportTemplateEntity>(templateDb);
            // Converts every template before DeleteAll, so a failing conversion throws before
            // anything is removed.
            var entities = templates.Select(ReportTemplateEntity.FromObject)
                .ToArray();

            collection.DeleteAll();

            foreach (var entity in entities)
            {
                collection.Insert(entity);
            }

            transaction.Commit();
        }

        public bool DeleteReportTemplate(Guid templateId)
        {
            using var templateDb = GetConnection(_templatesDB);
            var collection = GetCollection<ReportTemplateEntity>(templateDb);

            // An In query over the single id deletes that one document. The result is true only if
            // a matching document existed.
            var deletQuery = Query.In("_id", templateId);

            var countDeleted = collection.DeleteMany(deletQuery);

            return countDeleted > 0;
        }

        /// <summary>
        /// Keeps at most one settings record. Saving with a different id than the stored one
        /// throws. Saving with the same id updates that record, and saving into an empty collection
        /// inserts it.
        /// </summary>
        public void SaveGlobalSettings(GlobalSettings settings)
        {
            using var settingsDb = GetConnection(_settingsDB);
            var collection = GetCollection<GlobalSettingsEntity>(settingsDb);
            var currentSettings = collection.FindOne(Query.All());
            bool isSettingsExist = currentSettings is not null;

            if (currentSettings is not null && currentSettings.Id != settings.Id)
            {
                throw new ArgumentException("global settings already added", nameof(settings));
            }

            // The stored entity was only needed for the id check and is replaced by the converted
            // input.
            currentSettings = GlobalSettingsEntity.FromObject(settings);

            if (isSettingsExist)
            {
                collection.Update(currentSettings.Id, currentSettings);
            }
            else
            {
                collection.Insert(currentSettings.Id, currentSettings);
            }
        }

        public GlobalSettings GetGlobalSettings()
        {
            using var settingsDb = GetConnection(_settingsDB);
            // Returns the last record, or null when no settings were saved yet.
            return GetCollection<GlobalSettingsEntity>(settingsDb).FindAll()
                .Select(p => p.ToObject())
                .LastOrDefault();
        }

        public void SaveYaraRules(string rules)
        {
            using var settingsDb = GetConnection(_yaraDB);
            var collection = GetCollection<YaraRulesEntity>(settingsDb);
            var entity = YaraRulesEntity.FromObject(rules);
            // Upsert by the entity's own id overwrites the previous rules whenever FromObject
            // yields the same id.
            collection.Upsert(entity.Id, entity);
        }

        public string GetYaraRules()
        {
            using var settingsDb = GetConnection(_yaraDB);
            // Reads only the record under DefauiltId and returns null when it is absent.
            return GetCollection<YaraRulesEntity>(settingsDb).FindById(YaraRulesEntity.DefauiltId)?.ToObject();
        }

        /// <summary>
        /// SAST rules are stored one record per app type, with the enum's integer value as the id.
        /// </summary>
        public void SaveSastRules(string rules, ScanAppType type)
        {
            using var settingsDb = GetConnection(_sastDB);
            var collection = GetCollection<SastRulesEntity>(settingsDb);
            var entity = SastRulesEntity.FromObject(rules, type);
            collection.Upsert(entity.Id, entity);
        }

        public string GetSastRules(ScanAppType type)
        {
            using var settingsDb = GetConnection(_sastDB);
            // Example: a type with value 2 reads the record with id 2, or null if none was saved.
            return GetCollection<SastRulesEntity>(settingsDb).FindById((int) type)?.ToObject();
        }

        public IReadOnlyDictionary<ScanAppType, string> GetSastRules()
        {
            using var settingsDb = GetConnection(_sastDB);
            // The cast to InternalEntity exposes the integer id, which is turned back into the
            // enum to key the dictionary. Each stored record gives one entry.
            return GetCollection<SastRulesEntity>(settingsDb).FindAll()
                .ToDictionary(x => (ScanAppType) ((InternalEntity<int, byte[]>) x).Id, x => x.ToObject());
        }

        public IReadOnlyCollection<PmPattern> GetPmPatterns()
        {
            // A missing patterns file means no patterns, so reading never creates the file.
            if (File.Exists(_patternsDB))
            {
                using var patternDb = GetConnection(_patternsDB);
                return GetCollection<PmPatternEntity>(patternDb).FindAll()
                    .Select(p => p.ToObject())
                    .ToList();
            }
            else
            {
                return Array.Empty<PmPattern>();
            }

        }

        /// <summary>
        /// Insert, unlike Upsert, adds a new document and does not overwrite one with the same key.
        /// </summary>
        public void AddPmPattern(PmPattern pattern)
        {
            using var patternsDb = GetConnection(_patternsDB);
            GetCollection<PmPatternEntity>(patternsDb).Insert(PmPatternEntity.FromObject(pattern));
        }

        public void DeletePmPattern(PmPattern pattern)
        {
            DeletePmPattern(pattern.Key);
        }

        /// <summary>
        /// The pattern key is used directly as the document id. With no patterns file there is
        /// nothing to delete, and the file is not created.
        /// </summary>
        public void DeletePmPattern(string patternKey)
        {
            if (File.Exists(_patternsDB))
            {
                using var patternDb = GetConnection(_patternsDB);
                GetCollection<PmPatternEntity>(patternDb).Delete(patternKey);
            }
        }

        public void UpdatePmPattern(PmPattern pattern)
        {
            using var patternDb = GetConnection(_patternsDB);
            GetCollection<PmPatternEntity>(patternDb).Update(PmPatternEntity.FromObject(pattern));
        }

        /// <summary>
        /// Issue metadata and issue descriptions share the descriptions file in separate
        /// collections. A missing file yields an empty list.
        /// </summary>
        public IReadOnlyCollection<IssueBaseMetadata> GetIssueMetadatas()
        {
            if (File.Exists(_descriptionDb))
            {
                using var database = GetConnection(_descriptionDb);
                return GetCollection<IssueMetadataEntity>(database).FindAll()
                    .Select(p => p.ToObject())
                    .ToList();
            }
            else
            {
                return Array.Empty<IssueMetadata>();
            }
        }

        public void AddIssueMetadata(IssueBaseMetadata issueMetadata)
        {
            // The block scope closes the database before the event is raised.
            using (var db = GetConnection(_descriptionDb))
            {
                var collection = GetCollection<IssueMetadataEntity>(db);
                var issueMetadataEntity = IssueMetadataEntity.FromObject(issueMetadata);
                collection.Upsert(issueMetadataEntity.Id, issueMetadataEntity);
            }

            IssueMetadataUpserted.SafeInvoke(this, issueMetadata);
        }

        /// <summary>
        /// All upserts share one transaction, so a failure leaves none of them stored. Events are
        /// raised per item, in input order, only after the commit and after the connection has
        /// closed.
        /// </summary>
        public void AddIssueMetadatas(IReadOnlyCollection<IssueBaseMetadata> issueMetadatas)
        {
            using (var db = GetConnection(_descriptionDb))
            {
                var collection = GetCollection<IssueMetadataEntity>(db);
                using (var transaction = db.BeginTransaction())
                {
                    foreach (var item in issueMetadatas)
                    {
                        var issueMetadataEntity = IssueMetadataEntity.FromObject(item);
                        collection.Upsert(issueMetadataEntity.Id, issueMetadataEntity);
                    }
                    transaction.Commit();
                }
            }
            if (IssueMetadataUpserted != null)
            {
                foreach (var item in issueMetadatas)
                {
                    IssueMetadataUpserted.Invoke(this, item);
                }
            }
        }

        /// <summary>
        /// The stored id combines the key and the issue type, so both are needed to find the
        /// record.
        /// </summary>
        public void DeleteIssueMetadata(IssueBaseMetadata issueMetadata)
        {
            DeleteIssueMetadata(new IssueTypeKey(issueMetadata.Key, issueMetadata.IssueType));
        }

        /// <summary>
        /// When the descriptions file is missing, neither the delete nor the event happens.
        /// </summary>
        public void DeleteIssueMetadata(IssueTypeKey key)
        {
            if (File.Exists(_descriptionDb))
            {
                using (var database = GetConnection(_descriptionDb))
                {
                    GetCollection<IssueMetadataEntity>(database).Delete(IssueMetadataEntity.GetCompositeKey(key));
                }
                IssueMetadataDeleted.SafeInvoke(this, key);
            }
        }

        /// <summary>
        /// Raises the same upsert event as the add methods, so listeners handle adds and updates
        /// alike.
        /// </summary>
        public void UpdateIssueMetadata(IssueBaseMetadata issueMetadata)
        {
            using (var database = GetConnection(_descriptionDb))
            {
                GetCollection<IssueMetadataEntity>(database).Update(IssueMetadataEntity.FromObject(issueMetadata));
            }
            IssueMetadataUpserted.SafeInvoke(this, issueMetadata);
        }

        /// <summary>
        /// A missing file yields an empty list rather than creating the file.
        /// </summary>
        public IReadOnlyCollection<IssueDescriptionBase> GetIssueDescriptions()
        {
            if (File.Exists(_descriptionDb))
            {
                using var database = GetConnection(_descriptionDb);
                return GetCollection<IssueDescriptionEntity>(database).FindAll()
                    .Select(p => p.ToObject())
                    .ToList();
            }
            else
            {
                return Array.Empty<IssueDescription>();
            }
        }

        /// <summary>
        /// Upserts by the composite key and issue type id, then raises the upsert event once the
        /// connection is closed.
        /// </summary>
        public void AddIssueDescription(IssueDescriptionBase issueDescription)
        {
            using (var database = GetConnection(_descriptionDb))
            {
                var collection = GetCollection<IssueDescriptionEntity>(database);
                var issueDescriptionEntity = IssueDescriptionEntity.FromObject(issueDescription);
                collection.Upsert(issueDescriptionEntity.Id, issueDescriptionEntity);
            }
            IssueDescriptionUpserted.SafeInvoke(this, issueDescription);
        }

        /// <summary>
        /// Mirrors AddIssueMetadatas: one transaction for all items, then one event per item after
        /// the commit.
        /// </summary>
        public void AddIssueDescriptions(IReadOnlyCollection<IssueDescriptionBase> issueDescriptions)
        {
            using (var db = GetConnection(_descriptionDb))
            {
                var collection = GetCollection<IssueDescriptionEntity>(db);
                using (var transaction = db.BeginTransaction())
                {
                    foreach (var item in issueDescriptions)
                    {
                        var issueDescriptionEntity = IssueDescriptionEntity.FromObject(item);
                        collection.Upsert(issueDescriptionEntity.Id, issueDescriptionEntity);
                    }

                    transaction.Commit();
                }
            }
            if (IssueDescriptionUpserted != null)
            {
                foreach (var item in issueDescriptions)
                {
                    IssueDescriptionUpserted.Invoke(this, item);
                }
            }
        }

        public void DeleteIssueDescription(IssueDescriptionBase issueDescription)
        {
            DeleteIssueDescription(new IssueTypeKey(issueDescription.Key, issueDescription.IssueType));
        }

        /// <summary>
        /// The event fires only when the file exists, even if no record matched the key.
        /// </summary>
        public void DeleteIssueDescription(IssueTypeKey key)
        {
            if (File.Exists(_descriptionDb))
            {
                using (var database = GetConnection(_descriptionDb))
                {
                    GetCollection<IssueDescriptionEntity>(database).Delete(IssueDescriptionEntity.GetCompositeKey(key));
                }
                IssueDescriptionDeleted.SafeInvoke(this, key);
            }
        }

        public void UpdateIssueDescription(IssueDescriptionBase issueDescription)
        {
            using (var database = GetConnection(_descriptionDb))
            {
                GetCollection<IssueDescriptionEntity>(database).Update(IssueDescriptionEntity.FromObject(issueDescription));
            }
            IssueDescriptionUpserted.SafeInvoke(this, issueDescription);
        }

        /// <summary>
        /// Registers every subfolder whose name parses as a 32-digit "N" Guid and ignores other
        /// folders. It then migrates each project. Registration throws if an id is already in the
        /// shared dictionary.
        /// </summary>
        private void PrepareProjects()
        {
            var projectsInDatabase = Directory.GetDirectories(_repositoryFolder)
                .Select(x => (Guid.TryParseExact(Path.GetFileName(x), "N", out var guid) ? guid : Guid.Empty, path: x))
                .Where(x => x.Item1 != Guid.Empty)
                .ToArray();

            foreach (var projectInDatabase in projectsInDatabase)
            {
                if (!ProjectsDictionary.TryAdd(projectInDatabase.Item1,
                    Factory.GetProjectRepository(projectInDatabase.Item1)))
                {
                    throw new InvalidOperationException(@$"Project {projectInDatabase.Item1} already added to dictionary");
                }
            }

            IProjectRepository project = null;
            try
            {
                // The loop variable is copied into project so the catch can name the project whose
                // migration failed. It is still null if the failure happened before the first
                // project was reached.
                foreach (var projectRepository in ProjectsDictionary.Values)
                {
                    project = projectRepository;
                    project.UpgradeDatabase();
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e,
                    project == null ? "database migration failed" : $"project '{project.ProjectId}' database migration failed");
                throw;
            }

            // Projects whose folder no longer exists after their migration are dropped from the
            // dictionary, so they are not listed or returned.
            foreach (var projectInDatabase in projectsInDatabase)
            {
                if (!projectInDatabase.path.AsPath().DirectoryExists())
                {
                    ProjectsDictionary.TryRemove(projectInDatabase.Item1, out _);
                }
            }
        }

        /// <summary>
        /// Creates the project folder and its project_data file, then registers a repository. An
        /// existing folder for the id throws before anything is written.
        /// </summary>
        public void AddProject(Project project, ScanSettings scanSettings)
        {
            var id = project.Id;
            var localPath = Path.Combine(_repositoryFolder, id.ToString("N"));

            if (Directory.Exists(localPath))
            {
                throw new Exception($"Project {project.Name} already stored");
            }

            Directory.CreateDirectory(localPath);
            var path = Path.Combine(localPath, "project_data");

            using (var liteDatabase = GetConnection(path))
            {
                var collection = GetCollection<ProjectEntity>(liteDatabase);
                var settingsCollection = GetCollection<SettingsEntity>(liteDatabase);
                // The project and its scan settings are written in one transaction, together with
                // the file's UserVersion. The new file is marked as current and needs no
                // migration. The ushort cast would wrap a MaxVersion above 65535.
                using (var transaction = liteDatabase.BeginTransaction())
                {
                    collection.Insert(ProjectEntity.FromObject(project));
                    settingsCollection.Insert(SettingsEntity.FromObject(scanSettings));
                    liteDatabase.UserVersion = (ushort) _versionContainer.MaxVersion;
                    transaction.Commit();
                }
            }

            FileSystemHelpers.CollectObjects();

            // Registration comes after the file is closed, so the factory's repository opens a
            // complete database. The TryAdd result is ignored.
            ProjectsDictionary.TryAdd(id, Factory.GetProjectRepository(id));
        }

        /// <summary>
        /// Returns null for an id that is not registered.
        /// </summary>
        public IProjectRepository GetProjectRepository(Guid projectId)
        {
            ProjectsDictionary.TryGetValue(projectId, out var projectRepository);
            return projectRepository;
        }

        public IReadOnlyCollection<Project> GetProjects(Guid[] filterProjectIds = null)
        {
            return ProjectsDictionary.Values.Select(p => p.GetProject()).ToList();
        }

        public int GetProjectsCount()
        {
            return ProjectsDictionary.Count;
        }

        /// <summary>
        /// The repository is removed from the dictionary before its data is deleted. If
        /// DeleteProjectInternal throws, the project is no longer listed but its data may remain.
        /// </summary>
        public void DeleteProject(Guid projectId)
        {
            if (!ProjectsDictionary.TryRemove(projectId, out var project))
            {
                throw new Exception($"Project {projectId} not found");
            }

            project.DeleteProjectInternal();
        }
    }
}
