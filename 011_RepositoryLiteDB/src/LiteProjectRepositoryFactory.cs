/*
 * Creates LiteProjectRepository instances for a project id, passing along the logger, version
 * container, database folder and password given to the constructor.
 */
using System;
using Messages.DataContracts;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Repository.Migration;

namespace Repository.LiteDB
{
    public class LiteProjectRepositoryFactory : IProjectRepositoryFactory
    {
        private readonly ILogger _logger;
        private readonly VersionContainer<byte[]> _versionContainer;
        private readonly string _repositoryFolder;
        private readonly string _password;

        public LiteProjectRepositoryFactory(ILogger logger, VersionContainer<byte[]> versionContainer, string databaseFolder, string password)
        {
            _logger = logger;
            _versionContainer = versionContainer;
            _repositoryFolder = databaseFolder;
            _password = password;
        }

        /// <summary>
        /// Delegates to the Guid overload with project.Id.
        /// </summary>
        public IProjectRepository GetProjectRepository(Project project)
        {
            return GetProjectRepository(project.Id);
        }

        /// <summary>
        /// Builds a new repository on every call with no caching, so two calls for the same project
        /// yield separate instances sharing the folder and password.
        /// </summary>
        public IProjectRepository GetProjectRepository(Guid projectId)
        { 
            var projectRepository = new LiteProjectRepository(_logger, _versionContainer, _repositoryFolder, _password, projectId);
            return projectRepository;
        }
    }
}
