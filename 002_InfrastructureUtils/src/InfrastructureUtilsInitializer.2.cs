/*
 * Registers the settings file service and scan settings provider as singletons, so the provider
 * shares one settings file service instance.
 */
using AI.Domain.Logic.Implementations;
using AI.Domain.Logic.Interfaces;
using Infrastructure.Utils.Implementations;
using Infrastructure.Utils.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.Utils;

public static class InfrastructureUtilsInitializer
{
    public static void RegisterInfrastructureUtils(this ServiceCollection services)
    {
        services.AddSingleton<ISettingsFileService, SettingsFileService>();
        // Resolving this provider also needs IGlobalRepository and IMapper registered in this
        // collection.
        services.AddSingleton<IScanSettingsProvider, ScanSettingsProvider>();
    }
}
