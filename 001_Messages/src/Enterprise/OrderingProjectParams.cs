/*
 * Carries a repository URL, a root physical path, a project name and an array of
 * ProgrammingLanguage values, whose enum comes from the Messages.DataContracts.PmTaint namespace.
 */
using Messages.DataContracts.PmTaint;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class OrderingProjectParams
    {
        [Key("repositoryUrl")]
        public string RepositoryUrl { get; set; }
        
        [Key("rootPhysicalPath")]
        public string RootPhysicalPath { get; set; }

        [Key("projectName")]
        public string ProjectName { get; set; }
        
        [Key("languages")]
        public ProgrammingLanguage[] Languages { get; set; }
    }
}
