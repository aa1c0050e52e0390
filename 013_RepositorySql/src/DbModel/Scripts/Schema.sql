-- Schema of the PostgreSQL store (Repository.Sql). Tables and columns carry the names of the
-- linq2db mappings (src/Db*.cs, src/DbModel/*.cs). Every statement can run again on a database
-- that has the schema already. Needs PostgreSQL 13 or later (gen_random_uuid).
-- Enums are integers (uint flags are bigint); DateTime columns hold UTC without a time zone.

CREATE TABLE IF NOT EXISTS "SettingsEntity" (
    "Id" uuid PRIMARY KEY,
    "JsonData" jsonb,
    "UseCustomYaraRules" boolean NOT NULL DEFAULT false,
    "UseSastRules" boolean NOT NULL DEFAULT false,
    "ChangingDate" timestamp DEFAULT timezone('UTC', now()),
    "SourceChangingDate" timestamp NOT NULL DEFAULT '-infinity',
    "ScanAppType" bigint NOT NULL DEFAULT 0,
    "MailProfileId" uuid,
    "SendEmailWithReportsAfterScan" boolean NOT NULL DEFAULT false,
    "ProgrammingLanguage" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "ProjectEntity" (
    "Id" uuid PRIMARY KEY,
    "Name" text,
    "SettingsId" uuid NOT NULL REFERENCES "SettingsEntity" ("Id"),
    "CreationDate" timestamp NOT NULL DEFAULT timezone('UTC', now()),
    "FilePatterns" text[],
    "LastScanDate" timestamp NOT NULL DEFAULT '-infinity',
    "IsTemp" boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS "ScanResultEntity" (
    "Id" uuid PRIMARY KEY,
    "ProjectId" uuid NOT NULL REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE,
    "Version" integer NOT NULL DEFAULT 0,
    "ScanDate" timestamp NOT NULL DEFAULT timezone('UTC', now()),
    "SettingsId" uuid NOT NULL,
    "IsRunFromQueue" boolean NOT NULL DEFAULT false,
    "PreviousScanResultId" uuid,
    "ScanChainId" uuid NOT NULL,
    "Data" jsonb
);
CREATE INDEX IF NOT EXISTS "IX_ScanResultEntity_ProjectId" ON "ScanResultEntity" ("ProjectId");
CREATE INDEX IF NOT EXISTS "IX_ScanResultEntity_ScanChainId" ON "ScanResultEntity" ("ScanChainId");

CREATE TABLE IF NOT EXISTS "ScanResultProgressEntity" (
    "ScanResultId" uuid PRIMARY KEY REFERENCES "ScanResultEntity" ("Id") ON DELETE CASCADE,
    "Stage" integer NOT NULL,
    "SubStage" text,
    "Value" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "ScanResultStatisticEntity" (
    "ScanResultId" uuid PRIMARY KEY REFERENCES "ScanResultEntity" ("Id") ON DELETE CASCADE,
    "State" bigint NOT NULL DEFAULT 0,
    "PolicyState" integer NOT NULL DEFAULT 0,
    "ScanDuration" interval NOT NULL DEFAULT '0',
    "HighLevelVulnerabilityCount" integer NOT NULL DEFAULT 0,
    "MediumLevelVulnerabilityCount" integer NOT NULL DEFAULT 0,
    "LowLevelVulnerabilityCount" integer NOT NULL DEFAULT 0,
    "PotentialVulnerabilityCount" integer NOT NULL DEFAULT 0,
    "TotalBlackBoxVulnerabilityCount" integer NOT NULL DEFAULT 0,
    "TotalStaticVulnerabilityCount" integer NOT NULL DEFAULT 0,
    "TotalVulnerabilityCount" integer NOT NULL DEFAULT 0,
    "TotalFileCount" integer NOT NULL DEFAULT 0,
    "TotalUrlCount" integer NOT NULL DEFAULT 0,
    "ScannedUrlCount" integer NOT NULL DEFAULT 0,
    "ScannedFileCount" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "IssueEntity" (
    "Id" uuid PRIMARY KEY,
    "Data" jsonb,
    "ScanResultId" uuid NOT NULL REFERENCES "ScanResultEntity" ("Id") ON DELETE CASCADE,
    "IssueType" integer NOT NULL,
    "ApprovalState" integer NOT NULL DEFAULT 0,
    "IsOldInScanResultId" uuid,
    "IsNewInScanResultId" uuid,
    "Level" integer NOT NULL DEFAULT 0,
    "Counter" bigint NOT NULL DEFAULT 0,
    "Hash" text,
    "IsSecondOrder" boolean,
    "ScanMode" integer,
    "IsFavorite" boolean NOT NULL DEFAULT false,
    "IsSuppressed" boolean NOT NULL DEFAULT false,
    "IsSuspected" boolean NOT NULL DEFAULT false,
    "EntryPointFile" text,
    "EntryPointLine" integer,
    "SourceFile" text,
    "SourceLine" integer,
    "VulnerableValue" text,
    "BestPlaceToFixFile" text,
    "BestPlaceToFixLine" integer,
    "Function" text,
    "ComponentName" text,
    "ComponentVersion" text,
    "Source" text,
    "RuleName" text,
    "Type" text,
    "AdditionalConditions" text
);
CREATE INDEX IF NOT EXISTS "IX_IssueEntity_ScanResultId" ON "IssueEntity" ("ScanResultId");

-- The issue-counter retry (IssueRepositoryImpl.GetIssueCounterAsync) relies on the unique key
-- (ProjectId, Counter): a second writer of the same number fails and takes the next one.
CREATE TABLE IF NOT EXISTS "IssueCounterEntity" (
    "ProjectId" uuid NOT NULL REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE,
    "IssueId" uuid NOT NULL,
    "Counter" bigint NOT NULL,
    PRIMARY KEY ("ProjectId", "IssueId"),
    CONSTRAINT "UQ_IssueCounterEntity_ProjectId_Counter" UNIQUE ("ProjectId", "Counter")
);

CREATE TABLE IF NOT EXISTS "TicketLinkEntity" (
    "IssueId" uuid NOT NULL REFERENCES "IssueEntity" ("Id") ON DELETE CASCADE,
    "TicketId" text NOT NULL,
    "ConnectionId" uuid NOT NULL,
    "TrackerType" integer NOT NULL,
    "Data" jsonb,
    PRIMARY KEY ("IssueId", "TicketId", "ConnectionId")
);

CREATE TABLE IF NOT EXISTS "IssueStatisticEntity" (
    "Id" uuid PRIMARY KEY,
    "ScanResultId" uuid NOT NULL REFERENCES "ScanResultEntity" ("Id") ON DELETE CASCADE,
    "Class" integer NOT NULL,
    "Type" text,
    "Level" integer NOT NULL,
    "State" integer NOT NULL,
    "IsSuppressed" boolean NOT NULL DEFAULT false,
    "Count" integer NOT NULL DEFAULT 0
);
CREATE INDEX IF NOT EXISTS "IX_IssueStatisticEntity_ScanResultId" ON "IssueStatisticEntity" ("ScanResultId");

CREATE TABLE IF NOT EXISTS "IssueTypeKeyStatisticEntity" (
    "ScanResultId" uuid PRIMARY KEY REFERENCES "ScanResultEntity" ("Id") ON DELETE CASCADE,
    "IssueTypeKeys" text[]
);

CREATE TABLE IF NOT EXISTS "IssueMetadataEntity" (
    "Id" varchar(256) NOT NULL,
    "IssueType" integer NOT NULL,
    "JsonData" jsonb,
    PRIMARY KEY ("Id", "IssueType")
);

CREATE TABLE IF NOT EXISTS "IssueDescriptionEntity" (
    "Id" text NOT NULL,
    "IssueType" integer NOT NULL,
    "JsonData" jsonb,
    PRIMARY KEY ("Id", "IssueType")
);

CREATE TABLE IF NOT EXISTS "ScanErrorEntity" (
    "Id" uuid PRIMARY KEY,
    "ScanResultId" uuid NOT NULL REFERENCES "ScanResultEntity" ("Id") ON DELETE CASCADE,
    "ErrorType" text,
    "Data" jsonb
);

CREATE TABLE IF NOT EXISTS "VfsEntity" (
    "Id" uuid PRIMARY KEY,
    "ScanResultId" uuid NOT NULL REFERENCES "ScanResultEntity" ("Id") ON DELETE CASCADE,
    "RootNodePath" text
);

CREATE TABLE IF NOT EXISTS "VfsNodeEntity" (
    "VfsId" uuid NOT NULL REFERENCES "VfsEntity" ("Id") ON DELETE CASCADE,
    "PhysicalPath" text NOT NULL,
    "NodePath" text,
    "MaxIssueLevel" integer NOT NULL DEFAULT 0,
    "ScanByCores" bigint NOT NULL DEFAULT 0,
    "ScanningByCores" bigint NOT NULL DEFAULT 0,
    "ScannedByCores" bigint NOT NULL DEFAULT 0,
    PRIMARY KEY ("VfsId", "PhysicalPath")
);

-- Duplicates of a hash in one project are kept on purpose: no unique key here.
CREATE TABLE IF NOT EXISTS "DiscardedHashEntity" (
    "Id" uuid PRIMARY KEY,
    "ProjectId" uuid NOT NULL REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE,
    "Hash" text
);

CREATE TABLE IF NOT EXISTS "ScanRelatedFilesEntity" (
    "Id" uuid PRIMARY KEY,
    "ProjectId" uuid NOT NULL REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE,
    "Data" jsonb
);

CREATE TABLE IF NOT EXISTS "PoliciesRulesEntity" (
    "ProjectId" uuid PRIMARY KEY REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE,
    "Rules" text
);

CREATE TABLE IF NOT EXISTS "GlobalSettingsEntity" (
    "Id" uuid PRIMARY KEY,
    "Data" jsonb
);

CREATE TABLE IF NOT EXISTS "SastRulesEntity" (
    "Id" bigint PRIMARY KEY,
    "Rules" text
);

CREATE TABLE IF NOT EXISTS "YaraRulesEntity" (
    "Id" uuid PRIMARY KEY,
    "Rules" text
);

CREATE TABLE IF NOT EXISTS "PmPatternEntity" (
    "Id" text PRIMARY KEY,
    "Data" jsonb
);

CREATE TABLE IF NOT EXISTS "MailProfileEntity" (
    "Id" uuid PRIMARY KEY,
    "Name" text,
    "Data" jsonb
);

CREATE TABLE IF NOT EXISTS "ReportTemplateEntity" (
    "Id" uuid PRIMARY KEY,
    "Name" text,
    "CompressedData" text,
    "IsReadOnly" boolean NOT NULL DEFAULT false,
    "IsFavorite" boolean NOT NULL DEFAULT false,
    "Type" integer NOT NULL DEFAULT 0,
    "OutputFileName" text,
    "UserCreatorId" uuid,
    "CreationDate" timestamp NOT NULL DEFAULT timezone('UTC', now())
);

CREATE TABLE IF NOT EXISTS "UserReportParametersEntity" (
    "UserId" uuid,
    "AccessTokenId" uuid,
    "FormatType" integer NOT NULL DEFAULT 0,
    "IncludeGlossary" boolean NOT NULL DEFAULT false,
    "UseFilters" boolean NOT NULL DEFAULT false,
    "ReportTemplateId" uuid NOT NULL,
    "SaveAsPath" text,
    "IncludeDFD" boolean NOT NULL DEFAULT false
);
CREATE UNIQUE INDEX IF NOT EXISTS "UX_UserReportParametersEntity_UserId" ON "UserReportParametersEntity" ("UserId") WHERE "UserId" IS NOT NULL;
CREATE UNIQUE INDEX IF NOT EXISTS "UX_UserReportParametersEntity_AccessTokenId" ON "UserReportParametersEntity" ("AccessTokenId") WHERE "AccessTokenId" IS NOT NULL;

CREATE TABLE IF NOT EXISTS "IssueTrackerConnectionEntity" (
    "Id" uuid PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS "IssueTrackerIntegrationSettingsEntity" (
    "Id" uuid PRIMARY KEY,
    "ProjectId" uuid NOT NULL REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE,
    "TriggerId" uuid,
    "ConnectionId" uuid NOT NULL,
    "Data" jsonb
);

CREATE TABLE IF NOT EXISTS "ScanAgentEntity" (
    "Id" uuid PRIMARY KEY,
    "AgentName" text,
    "StatusType" integer NOT NULL DEFAULT 0,
    "RegisteredDateTime" timestamp NOT NULL,
    "LastActiveDateTime" timestamp NOT NULL,
    "ScanResultId" uuid,
    "ProjectId" uuid
);

CREATE TABLE IF NOT EXISTS "ScanQueueEntity" (
    "Id" bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "StatusType" integer NOT NULL DEFAULT 0,
    "ScanType" integer NOT NULL DEFAULT 0,
    "AgentId" uuid,
    "ScanResultId" uuid NOT NULL,
    "ProjectId" uuid NOT NULL REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE,
    "QueuingDateTime" timestamp NOT NULL,
    "FinishedDateTime" timestamp,
    "UserId" uuid,
    "AccessTokenId" uuid,
    "AdditionalParameters" jsonb
);

CREATE TABLE IF NOT EXISTS "ProjectChangeHistoryEntity" (
    "Id" bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "ChangeObjectType" integer NOT NULL DEFAULT 0,
    "UserId" uuid,
    "AccessTokenId" uuid,
    "InitiatorIsSystem" boolean NOT NULL DEFAULT false,
    "ChangedDateTime" timestamp NOT NULL DEFAULT timezone('UTC', now()),
    "RelatedEntityId" text,
    "Comment" text,
    "Details" jsonb,
    "ProjectId" uuid REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS "UserProjectSettingsEntity" (
    "ProjectId" uuid NOT NULL REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE,
    "UserId" uuid,
    "AccessTokenId" uuid,
    "IsPinned" boolean NOT NULL DEFAULT false
);
CREATE UNIQUE INDEX IF NOT EXISTS "UX_UserProjectSettingsEntity_User" ON "UserProjectSettingsEntity" ("ProjectId", "UserId") WHERE "UserId" IS NOT NULL;
CREATE UNIQUE INDEX IF NOT EXISTS "UX_UserProjectSettingsEntity_AccessToken" ON "UserProjectSettingsEntity" ("ProjectId", "AccessTokenId") WHERE "AccessTokenId" IS NOT NULL;

CREATE TABLE IF NOT EXISTS "AccessTokenEntity" (
    "Id" uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    "Name" text,
    "Key" text,
    "ExpiresDateTime" timestamp NOT NULL,
    "CreatedDateTime" timestamp NOT NULL,
    "UserCreatorId" uuid NOT NULL,
    "Scopes" integer NOT NULL DEFAULT 0,
    "IsRevoked" boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS "AuthProviderEntity" (
    "Id" bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "SettingsId" uuid NOT NULL,
    "Name" text,
    "Scheme" integer NOT NULL DEFAULT 0,
    "Enabled" boolean NOT NULL DEFAULT false,
    "CreatedDate" timestamp NOT NULL DEFAULT timezone('UTC', now()),
    "ModifiedDate" timestamp NOT NULL DEFAULT timezone('UTC', now())
);

CREATE TABLE IF NOT EXISTS "UserEntity" (
    "Id" uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    "Name" text,
    "Email" text,
    "Login" text,
    "IsActive" boolean NOT NULL DEFAULT false,
    "IsExternal" boolean NOT NULL DEFAULT false,
    "IsRoot" boolean NOT NULL DEFAULT false,
    "NeedChangePassword" boolean NOT NULL DEFAULT false,
    "AuthProviderId" bigint,
    "LastLoginDate" timestamp,
    "ModifiedDate" timestamp NOT NULL DEFAULT timezone('UTC', now())
);

-- Membership rows keep a deleted role's id: the member queries join roles and skip them.
CREATE TABLE IF NOT EXISTS "RoleEntity" (
    "Id" bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "Name" text,
    "IsAdmin" boolean NOT NULL DEFAULT false,
    "IsGlobal" boolean NOT NULL DEFAULT false,
    "Permissions" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "GlobalMemberEntity" (
    "Id" bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "UserId" uuid NOT NULL REFERENCES "UserEntity" ("Id") ON DELETE CASCADE,
    "RoleId" bigint NOT NULL,
    "AssignedBy" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "ProjectMemberEntity" (
    "Id" bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "ProjectId" uuid NOT NULL REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE,
    "UserId" uuid NOT NULL REFERENCES "UserEntity" ("Id") ON DELETE CASCADE,
    "RoleId" bigint NOT NULL,
    "AssignedBy" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "ProjectPermissionsEntity" (
    "Id" bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "ProjectId" uuid NOT NULL REFERENCES "ProjectEntity" ("Id") ON DELETE CASCADE,
    "RoleId" bigint NOT NULL,
    "Permissions" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "RoleMappingsEntity" (
    "Id" bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "AuthProviderId" bigint NOT NULL REFERENCES "AuthProviderEntity" ("Id") ON DELETE CASCADE,
    "Field" text,
    "Values" text,
    "GlobalRoleId" bigint
);

CREATE TABLE IF NOT EXISTS "UserMappingsEntity" (
    "Id" bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "AuthProviderId" bigint NOT NULL REFERENCES "AuthProviderEntity" ("Id") ON DELETE CASCADE,
    "Field" integer NOT NULL DEFAULT 0,
    "Value" text
);

-- Declared by the context, queried by no repository.
CREATE TABLE IF NOT EXISTS "LockEntity" ("Id" text PRIMARY KEY);
CREATE TABLE IF NOT EXISTS "VulnerabilityInfoEntity" ("Id" uuid PRIMARY KEY);
CREATE TABLE IF NOT EXISTS "VulnerabilityInfoHistoryEntity" ("Id" uuid PRIMARY KEY);
