/*
 * A MessagePack request carrying a repository URL, a root physical path, a project name and an
 * array of programming languages.
 */
using MessagePack;
using Messages.DataContracts.PmTaint;

namespace Messages.Enterprise
{
    [MessagePackObject]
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
