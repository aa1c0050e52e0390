/*
 * Extension method for the service collection that registers the settings file service and the
 * scan settings provider as singletons, so one provider instance serves the container.
 */
using AI.Domain.Logic.Implementations;
using AI.Domain.Logic.Interfaces;
using Infrastructure.Utils.Implementations;
using Infrastructure.Utils.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Infrastructure.Utils;

public static class InfrastructureUtilsInitializer
{
    public static void RegisterInfrastructureUtils(this IServiceCollection services)
    {
        services.AddSingleton<ISettingsFileService, SettingsFileService>();
        services.AddSingleton<IScanSettingsProvider, ScanSettingsProvider>();
    }
}
