/*
 * Exposes report templates and per-user or per-access-token report parameters through
 * IReportRepository by forwarding each call to one of two implementation objects, both built from
 * the same logger and context factory. Template reads, writes, deletes and the name check go to
 * the report implementation. Parameter reads and saves go to the other one. Every method returns
 * the implementation's task as is, without awaiting it. A one-item read-only collection type is
 * also defined for passing a single value where a collection is expected.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Enterprise.Contracts;
using Messages.DataContracts;
using Microsoft.Extensions.Logging;
using Repository.Common;
#nullable enable

namespace Repository.Sql
{
    public class ReportRepository : IReportRepository
    {
        /// <summary>
        /// Both fields are set only in the constructor and share its logger and context factory, so
        /// the two implementations work through the same factory.
        /// </summary>
        private readonly ReportRepositoryImpl _reportImpl;
        private readonly OtherRepositoryImpl _otherImpl;
		
        public ReportRepository(ILogger<ReportRepository> logger, DbContextFactory contextFactory)
        {
            _reportImpl = new ReportRepositoryImpl(logger, contextFactory);
            _otherImpl = new OtherRepositoryImpl(logger, contextFactory);
        }

        /// <summary>
        /// Returning the task directly adds no async state machine here; awaiting, cancellation and
        /// any fault are left to the caller.
        /// </summary>
        public Task<IReadOnlyCollection<ReportTemplate>> GetTemplatesAsync(CancellationToken cancellationToken)
        {
            return _reportImpl.GetReportTemplatesAsync(cancellationToken);
        }

        public Task<IReadOnlyCollection<ReportTemplate>> GetTemplatesExcludeByTypesAsync(
            IReadOnlyCollection<ReportType> types,
            CancellationToken cancellationToken)
        {
            return _reportImpl.GetTemplatesExcludeByTypesAsync(types, cancellationToken);
        }

        public Task<ReportTemplate> GetTemplateAsync(Guid id, CancellationToken cancellationToken)
        {
            return _reportImpl.GetTemplateAsync(id, cancellationToken);
        }

        public Task<ReportTemplate> GetTemplateAsync(string name, CancellationToken cancellationToken)
        {
            return _reportImpl.GetTemplateAsync(name, cancellationToken);
        }

        public Task<ReportTemplate> GetSystemTemplateAsync(ReportType reportType, CancellationToken cancellationToken)
        {
            return _reportImpl.GetSystemTemplateAsync(reportType, cancellationToken);
        }

        public Task InsertAsync(ReportTemplate template, CancellationToken cancellationToken)
        {
            return _reportImpl.InsertAsync(template, cancellationToken);
        }

        public Task UpdateAsync(ReportTemplate template, CancellationToken cancellationToken)
        {
            return _reportImpl.UpdateAsync(template, cancellationToken);
        }

        public Task DeleteTemplateAsync(Guid id, CancellationToken cancellationToken)
        {
            return _reportImpl.DeleteTemplateAsync(id, cancellationToken);
        }

        /// <summary>
        /// Parameter lookups go to the other implementation rather than the report one, and the
        /// nullable result type lets a missing entry come back as null.
        /// </summary>
        public Task<UserReportParametersEntity?> GetUserParametersAsync(Guid userId, CancellationToken cancellationToken)
        {
            return _otherImpl.GetReportParametersAsync(userId, cancellationToken);
        }

        public Task<UserReportParametersEntity?> GetAccessTokenParametersAsync(Guid accessTokenId, CancellationToken cancellationToken)
        {
            return _otherImpl.GetAccessTokenReportParametersAsync(accessTokenId, cancellationToken);
        }

        public Task SaveUserParametersAsync(UserReportParametersEntity parameters, CancellationToken cancellationToken)
        {
            return _otherImpl.SaveReportParametersAsync(parameters, cancellationToken);
        }

        public Task<bool> IsTemplateExistsExcludeIdAsync(Guid id, string name, CancellationToken cancellationToken)
        {
            return _reportImpl.IsTemplateExistsExcludeIdAsync(id, name, cancellationToken);
        }
    }

    /// <summary>
    /// Holds exactly one value: Count is fixed at 1 and enumeration yields that value once, even
    /// when it is null. A default instance also reports 1 and yields default(T). Assigning the
    /// struct to IReadOnlyCollection&lt;T&gt; boxes it.
    /// </summary>
    internal readonly struct SingleElementCollection<T> : IReadOnlyCollection<T>
    {
        private readonly T _value;

        public SingleElementCollection(T value)
        {
            _value = value;
        }

        /// <summary>
        /// Because this is an iterator method, each call starts a fresh pass that yields the stored
        /// value exactly once.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            yield return _value;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => 1;
    }

    internal static class SingleElementCollection
    {
        /// <summary>
        /// Lets the element type be inferred from the argument, so Create(template) gives a
        /// SingleElementCollection&lt;ReportTemplate&gt;.
        /// </summary>
        public static SingleElementCollection<T> Create<T>(T value)
        {
            return new SingleElementCollection<T>(value);
        }
    }
}
