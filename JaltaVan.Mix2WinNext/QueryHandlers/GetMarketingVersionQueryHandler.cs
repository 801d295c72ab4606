/*
 * Reads the whole text of a marketing version file and returns it as a Maybe. It gives None when
 * the file is missing or access to it is denied.
 */
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using CSharpFunctionalExtensions;
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetMarketingVersionQueryHandler : AsyncQueryHandler<GetMarketingVersionQuery, Maybe<string>>
    {
        private readonly ILogger _logger;
        private readonly IFileSystem _fileSystem;

        public GetMarketingVersionQueryHandler(IFileSystem fileSystem, ILogger logger)
        {
            _fileSystem = fileSystem;
            _logger = logger;
        }

        protected override Task<Maybe<string>> HandleInternalAsync(GetMarketingVersionQuery query)
        {
            // A missing file returns None at once, without starting a background task.
            if (!_fileSystem.File.Exists(query.FilePath))
            {
                return Task.FromResult(Maybe<string>.None);
            }

            // Reading runs on the thread pool, and the file content is returned as-is, including
            // any trailing newline. Only UnauthorizedAccessException is caught, so other I/O
            // errors fault the returned task.
            return Task.Run(() =>
            {
                try
                {
                    using (var stream = _fileSystem.File.OpenText(query.FilePath))
                    {
                        return Maybe<string>.From(stream.ReadToEnd());
                    }
                }
                catch (System.UnauthorizedAccessException)
                {
                    _logger.LogError("GetLocalUpdateVersionQueryHandler encountered an UnauthorizedAccessException while trying to read: " + query.FilePath + ".");
                    return Maybe<string>.None;
                }
            });
        }
    }
}
