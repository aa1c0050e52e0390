using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AI.Common.PathUtils;
using AI.Enterprise.API.Client.Base;
using AI.Enterprise.Contracts.Clients;
using AI.Enterprise.Contracts;
using Microsoft.Extensions.Logging;
using Utilities.Common.Compression;

namespace AI.Enterprise.API.Client.FilesStore
{
    /// <summary>
    /// Moves sources and reports as zip archives.
    /// </summary>
    public class StoreClient : ApiClientBase, IStoreClient
    {
        private readonly ICompressor _compressor;

        public StoreClient(ITokenProvider tokenProvider, ICompressor compressor, ILogger logger, string apiUrl) : base(tokenProvider, logger, apiUrl)
        {
            _compressor = compressor;
        }

        public async Task UploadSourcesAsync(Guid projectId, SystemPath sourcesFolder, Action<int> progress, bool keepExistingScanSettings, CancellationToken cancellationToken)
        {
            // Each upload gets its own temp folder, so concurrent archives stay apart; finally
            // removes it.
            var tempDirectory = SystemPath.CreateRandomTempDirectory();
            try
            {
                var archive = tempDirectory.Append("sources.zip");
                _compressor.CompressFolder(sourcesFolder, archive);
                // Progress is coarse: 50 after packing and 100 after the upload.
                progress?.Invoke(50);

                // The using scopes end before finally runs, so the file is closed before its
                // folder is deleted.
                await using var stream = File.OpenRead(archive);
                using var content = new StreamContent(stream);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
                // The bool is sent as "True" or "False".
                await SendAsync(HttpMethod.Post, $"api/store/{projectId}/sources?keepExistingScanSettings={keepExistingScanSettings}", content, cancellationToken);
                progress?.Invoke(100);
            }
            finally
            {
                tempDirectory.TryDelete();
            }
        }

        public async Task CreateReportsAsync(Guid projectId, Guid scanResultId, IReadOnlyCollection<KeyValuePair<string, string>> parameters, CancellationToken cancellationToken)
            => await SendAsync(HttpMethod.Post, $"api/store/{projectId}/reports/{scanResultId}", ToContent(parameters), cancellationToken);

        public async Task DownloadReportsAsync(Guid projectId, Guid scanResultId, SystemPath destinationFolder, Action<int> progress, CancellationToken cancellationToken)
        {
            // The body is still unread, so the zip streams to disk without being buffered in
            // memory.
            using var response = await SendRawAsync(HttpMethod.Get, $"api/store/{projectId}/reports/{scanResultId}", null, cancellationToken);
            var archive = destinationFolder.Append($"{scanResultId:N}.zip");
            // The file is closed before unpacking, and the archive sits inside the destination
            // folder itself.
            await using (var file = File.Create(archive))
                await response.Content.CopyToAsync(file, cancellationToken);

            _compressor.DecompressFolder(archive, destinationFolder, cancellationToken, progress);
            // Removed only after a successful unpack; if unpacking throws, the zip stays in the
            // folder.
            File.Delete(archive);
        }
    }
}
