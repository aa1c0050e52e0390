// Namespaces the files of this project import but that define nothing the project needs; they
// are declared here so that the imports resolve.
namespace Repository.Sql.EntitySource { }
namespace Repository.Sql.DbModelConverters { }
namespace Repository.Sql.Tables { }
namespace Repository.Common.Extensions { }
namespace Utilities.Common.SingleElementCollection { }
namespace Messages.DataContracts.Projects { }
namespace Messages.DataContracts.MobileReports { }
namespace AI.Enterprise.Contracts.ScanScheduler { }
namespace AI.Enterprise.Contracts.Common { }
namespace AI.Enterprise.IssueTracker { }
namespace AI.Mailing.Repository.Contracts.General.Entities { }
namespace AI.Mailing.Messages.DataContracts { }
