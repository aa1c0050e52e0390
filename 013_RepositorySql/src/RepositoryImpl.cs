/*
 * Base for the SQL repositories: it keeps the logger and context factory and offers two ways to
 * get a context. CreateContext leaves disposal to the caller, while UsingContextAsync scopes a
 * context to one delegate. It also writes an async sequence to a stream as a JSON array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Repository.Sql.DbModel;

namespace Repository.Sql
{
    public abstract class RepositoryImpl
    {
        #region Protected members
        protected readonly ILogger Logger;
        #endregion Protected members

        #region Private members
        private readonly DbContextFactory _contextFactory;
        #endregion Private members

        #region Internal methods
        internal Context CreateContext()
        {
            // Each call creates a new context from the factory, with the repository's logger.
            return _contextFactory.CreateContext(Logger);
        }

        internal async Task<T> UsingContextAsync<T>(Func<Context, Task<T>> what)
        {
            await using var context = CreateContext();
            // The result is awaited before returning, so the context is disposed only after the
            // delegate's task completes; the delegate must not keep the context for later use.
            return await what(context);
        }
        #endregion Internal methods

        #region Constructors
        protected RepositoryImpl(
            ILogger logger,
            DbContextFactory contextFactory)
        {
            Logger = logger;
            _contextFactory = contextFactory;
        }
        #endregion Constructors

        #region Protected methods
        protected static Task WriteJsonDataToStreamAsync(
            Stream stream,
            IAsyncEnumerator<string> asyncData,
            CancellationToken cancellationToken)
        {
            // Strings are written unchanged, so each must already be valid JSON text.
            return WriteJsonDataToStreamAsync(stream, asyncData, x => x, cancellationToken);
        }

        protected static async Task WriteJsonDataToStreamAsync<T>(
            Stream stream,
            IAsyncEnumerator<T> asyncData,
            Func<T, string> toString,
            CancellationToken cancellationToken)
        {
            var encoding = Encoding.UTF8;
            await stream.WriteAsync(encoding.GetBytes("["), cancellationToken);
            
            bool isFirst = true;
            // The enumerator is read to its end but not disposed here, so the caller owns it, and
            // MoveNextAsync is not given the cancellation token.
            while (await asyncData.MoveNextAsync())
            {
                // A separator goes before every item but the first, so items 1 and {"a":2} produce
                // [1, {"a":2}], and an empty sequence gives [].
                if (!isFirst)
                    await stream.WriteAsync(encoding.GetBytes(", "), cancellationToken);
                await stream.WriteAsync(encoding.GetBytes(toString(asyncData.Current)), cancellationToken);
                isFirst = false;
            }

            await stream.WriteAsync(encoding.GetBytes("]"), cancellationToken);
            await stream.FlushAsync(cancellationToken);
        }
        #endregion Protected methods
    }
}
