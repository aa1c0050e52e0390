/*
 * Builds a tree of migration contexts: a project context holds scan result contexts, and each of
 * those holds a file system context plus issue and error contexts. Every context turns its raw
 * entities into wrappers when it is constructed and carries the same ActionContainer, so code at
 * any level can call back into storage. Clear drops a context's references so the graph can be
 * released once it is processed, and afterwards its properties are null.
 */
using Repository.Migration.Wrappers;
using Repository.Common.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Repository.Migration
{
	/// <summary>
	/// This common base lets migration code release any context through Clear without knowing its
	/// concrete type.
	/// </summary>
	public abstract class ContextBase
	{
		public abstract void Clear();
	}

	public class ErrorContext<TDataType> : ContextBase
	{
		public ErrorWrapper<TDataType> ErrorEntity { get; private set; }
		public ActionContainer<TDataType> ActionContainer { get; private set; }

		public ErrorContext(ScanErrorEntityBase<TDataType> errorEntity, ActionContainer<TDataType> actionContainer)
		{
			ActionContainer = actionContainer;
			ErrorEntity = new ErrorWrapper<TDataType>(errorEntity);
		}

		public override void Clear()
		{
			ErrorEntity = null;
			ActionContainer = null;
		}
	}

	public class GlobalContext<TDataType>:ContextBase
	{
		public GlobalSettingsWrapper<TDataType> GlobalSettingsEntity { get; private set; }
		public YaraRulesWrapper<TDataType> YaraRulesEntity { get; private set; }
		public ActionContainer<TDataType> ActionContainer { get; private set; }

		public GlobalContext(GlobalSettingsEntityBase<TDataType> globalSettings, YaraRulesEntityBase<TDataType> yaraRules, ActionContainer<TDataType> actionContainer)
		{
			GlobalSettingsEntity = new GlobalSettingsWrapper<TDataType>(globalSettings);
			YaraRulesEntity = new YaraRulesWrapper<TDataType>(yaraRules);
			ActionContainer = actionContainer;
		}

		public override void Clear()
		{
			GlobalSettingsEntity = null;
			YaraRulesEntity = null;
			ActionContainer = null;
		}
	}

	public class IssueContext<TDataType> : ContextBase
	{
		public IssueWrapper<TDataType> IssueEntity { get; private set; }
		public ActionContainer<TDataType> ActionContainer { get; private set; }

		/// <summary>
		/// A single IssueContext wraps its entity once, so edits made through this one instance are
		/// kept.
		/// </summary>
		public IssueContext(IssueEntityBase<TDataType> issueEntity, ActionContainer<TDataType> actionContainer)
		{
			ActionContainer = actionContainer;
			IssueEntity = new IssueWrapper<TDataType>(issueEntity);
		}

		public override void Clear()
		{
			IssueEntity = null;
			ActionContainer = null;
		}
	}

	public class ProjectContext<TDataType> : ContextBase
	{
		public ProjectWrapper<TDataType> ProjectEntity { get; private set; }
		public SettingsWrapper<TDataType> SettingsEntity { get; private set; }
		/// <summary>
		/// The sequence is kept exactly as passed, so a lazy sequence runs again on each
		/// enumeration.
		/// </summary>
		public IEnumerable<ScanResultContext<TDataType>> ScanResultContexts { get; private set; }
		public ActionContainer<TDataType> ActionContainer { get; private set; }

		public ProjectContext(ProjectEntityBase<TDataType> projectEntity, SettingsEntityBase<TDataType> settingsEntity,
			IEnumerable<ScanResultContext<TDataType>> scanResultContexts, ActionContainer<TDataType> actionContainer)
		{
			ProjectEntity = new ProjectWrapper<TDataType>(projectEntity);
			SettingsEntity = new SettingsWrapper<TDataType>(settingsEntity);
			ScanResultContexts = scanResultContexts;
			ActionContainer = actionContainer;
		}

		public override void Clear()
		{
			ProjectEntity = null;
			SettingsEntity = null;
			ScanResultContexts = null;
			ActionContainer = null;
		}
	}

	public class ScanResultContext<TDataType> : ContextBase
	{
		public ScanResultWrapper<TDataType> ScanResultEntity { get; private set; }
		public SettingsWrapper<TDataType> SettingsEntity { get; private set; }
		public VfsContext<TDataType> VfsEntity { get; private set; }
		public IEnumerable<IssueContext<TDataType>> IssueEntities { get; private set; }
		public IEnumerable<ErrorContext<TDataType>> ErrorEntities { get; private set; }
		public ActionContainer<TDataType> ActionContainer { get; private set; }

		/// <summary>
		/// Each scan result carries its own settings wrapper, separate from the project's settings
		/// wrapper.
		/// </summary>
		public ScanResultContext(ScanResultEntityBase<TDataType> scanResultEntity, SettingsEntityBase<TDataType> settingsEntity, VfsEntityBase<TDataType> vfsEntity, IEnumerable<IssueEntityBase<TDataType>> issueEntities, IEnumerable<ScanErrorEntityBase<TDataType>> errorEntities, ActionContainer<TDataType> actionContainer)
		{
			ActionContainer = actionContainer;
			ScanResultEntity = new ScanResultWrapper<TDataType>(scanResultEntity);
			SettingsEntity = new SettingsWrapper<TDataType>(settingsEntity);
			VfsEntity = new VfsContext<TDataType>(vfsEntity, actionContainer);
			// Select is lazy, so each enumeration of IssueEntities or ErrorEntities builds new
			// contexts and wrappers and decodes every payload again, and changes made through
			// wrappers in one pass are not seen in the next. A null issueEntities or errorEntities
			// throws ArgumentNullException here.
			IssueEntities = issueEntities.Select(issue => new IssueContext<TDataType>(issue, actionContainer));
			ErrorEntities = errorEntities.Select(error => new ErrorContext<TDataType>(error, actionContainer));
		}

		/// <summary>
		/// Sets IssueEntities and ErrorEntities to null, so enumerating them afterwards throws;
		/// ClearIssues empties only the issues instead.
		/// </summary>
		public override void Clear()
		{
			ScanResultEntity = null;
			SettingsEntity = null;
			VfsEntity = null;
			IssueEntities = null;
			ErrorEntities = null;
			ActionContainer = null;
		}

		/// <summary>
		/// Swaps in an empty list so that later passes see no issues while the scan result,
		/// settings and errors stay in place, and unlike after Clear, enumerating afterwards still
		/// works.
		/// </summary>
		public void ClearIssues()
		{
			IssueEntities = new List<IssueContext<TDataType>>();
		}
	}

	public class VfsContext<TDataType> : ContextBase
	{
		public VfsWrapper<TDataType> VfsEntity { get; private set; }

		public ActionContainer<TDataType> ActionContainer { get; private set; }

		public VfsContext(VfsEntityBase<TDataType> vfsEntity, ActionContainer<TDataType> actionContainer)
		{
			ActionContainer = actionContainer;
			VfsEntity = new VfsWrapper<TDataType>(vfsEntity);
		}

		public override void Clear()
		{
			VfsEntity = null;
			ActionContainer = null;
		}
	}
}
