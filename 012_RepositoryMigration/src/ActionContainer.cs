/*
 * Bundles the storage and lookup callbacks that migration steps call, so each context can carry
 * one reference instead of a dozen delegates. The first constructor sets every per-project
 * callback and leaves StoreGlobalSettings and StoreYaraRules null. The second sets only those two
 * and leaves the rest null. A caller must use a container built for the kind of data it migrates,
 * because invoking an unset delegate throws NullReferenceException.
 */
using Messages.DataContracts;
using Repository.Common.Entities;
using System;
using System.Collections.Generic;

namespace Repository.Migration
{
	public sealed class ActionContainer<TDataType>
	{
		public Action<ProjectEntityBase<TDataType>> StoreProject { get; }
		public Action<SettingsEntityBase<TDataType>> StoreSettings { get; }
		public Action<ScanResultEntityBase<TDataType>> StoreScanResult { get; }
		public Action<VfsEntityBase<TDataType>> StoreVfs { get; }
		public Action<IssueEntityBase<TDataType>> StoreIssue { get; }
		public Action<ScanErrorEntityBase<TDataType>> StoreError { get; }
		/// <summary>
		/// These are the batch forms of StoreIssue and StoreError, and the first constructor sets
		/// the single and batch forms together.
		/// </summary>
		public Action<IEnumerable<IssueEntityBase<TDataType>>> StoreIssues { get; }
		public Action<IEnumerable<ScanErrorEntityBase<TDataType>>> StoreErrors { get; }
		public Action<IEnumerable<IssueStatistic>> StoreIssueStatistics { get; }
		public Action<GlobalSettingsEntityBase<TDataType>> StoreGlobalSettings { get; }
		public Action<YaraRulesEntityBase<TDataType>> StoreYaraRules { get; }
		public Func<Guid, Guid[]> GetPrevScanResultIds { get; }
		public Func<Guid[], IssueEntityBase<TDataType>[]> GetIssues { get; }
		public Func<IssueBaseMetadata[]> GetIssueMetadata { get; }

		/// <summary>
		/// The parameters put the single issue store before the batch one and then the error pair,
		/// which is not the order of the property declarations, so positional callers must follow
		/// this list.
		/// </summary>
		public ActionContainer(
			Action<ProjectEntityBase<TDataType>> storeProject,
			Action<SettingsEntityBase<TDataType>> storeSettings,
			Action<ScanResultEntityBase<TDataType>> storeScanResult,
			Action<VfsEntityBase<TDataType>> storeVfs,
			Action<IssueEntityBase<TDataType>> storeIssue,
			Action<IEnumerable<IssueEntityBase<TDataType>>> storeIssues,
			Action<ScanErrorEntityBase<TDataType>> storeError,
			Action<IEnumerable<ScanErrorEntityBase<TDataType>>> storeErrors,
			Action<IEnumerable<IssueStatistic>> storeIssueStatistics,
			Func<Guid, Guid[]> getPrevScanResultIds,
			Func<Guid[], IssueEntityBase<TDataType>[]> getIssues,
			Func<IssueBaseMetadata[]> getIssueMetadata)
		{
			StoreProject = storeProject;
			StoreSettings = storeSettings;
			StoreScanResult = storeScanResult;
			StoreVfs = storeVfs;
			StoreIssue = storeIssue;
			StoreIssues = storeIssues;
			StoreError = storeError;
			StoreErrors = storeErrors;
			StoreIssueStatistics = storeIssueStatistics;
			GetPrevScanResultIds = getPrevScanResultIds;
			GetIssues = getIssues;
			GetIssueMetadata = getIssueMetadata;
		}
		public ActionContainer(Action<GlobalSettingsEntityBase<TDataType>> storeGlobalSettings, Action<YaraRulesEntityBase<TDataType>> storeYaraRules)
		{
			StoreGlobalSettings = storeGlobalSettings;
			StoreYaraRules = storeYaraRules;
		}
	}
}
