/*
 * Async store for report templates and saved report parameters. Templates are found by id, by
 * name, as the system template of a ReportType, or listed with chosen types left out.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Messages.DataContracts;
using AI.Domain.Report;

namespace Repository.Common
{
    public interface IReportRepository
    {
        Task<IReadOnlyCollection<ReportTemplate>> GetTemplatesAsync(CancellationToken cancellationToken);
        Task<IReadOnlyCollection<ReportTemplate>> GetTemplatesExcludeByTypesAsync(IReadOnlyCollection<ReportType> types, CancellationToken cancellationToken);
        Task<ReportTemplate> GetTemplateAsync(Guid id, CancellationToken cancellationToken);
        Task<ReportTemplate> GetTemplateAsync(string name, CancellationToken cancellationToken);
        Task<ReportTemplate> GetSystemTemplateAsync(ReportType reportType, CancellationToken cancellationToken);
        Task InsertAsync(ReportTemplate template, CancellationToken cancellationToken);
        Task UpdateAsync(ReportTemplate template, CancellationToken cancellationToken);
        Task DeleteTemplateAsync(Guid id, CancellationToken cancellationToken);
        Task<UserReportParameters> GetUserParametersAsync(Guid userId, CancellationToken cancellationToken);
        /// <summary>
        /// Parameters are read by user id or by access token id but saved through one method taking
        /// the parameters object.
        /// </summary>
        Task<UserReportParameters> GetAccessTokenParametersAsync(Guid accessTokenId, CancellationToken cancellationToken);
        Task SaveUserParametersAsync(UserReportParameters parameters, CancellationToken cancellationToken);
        /// <summary>
        /// Takes the template id with the name so a name check can leave that template out, as fits
        /// a rename keeping its own name.
        /// </summary>
        Task<bool> IsTemplateExistsExcludeIdAsync(Guid id, string name, CancellationToken cancellationToken);
    }
}
