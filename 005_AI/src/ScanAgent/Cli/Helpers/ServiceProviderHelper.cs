/*
 * Assembles the dependency-injection container for the command-line agent. BuildDi reads
 * configuration, makes NLog the sole logging provider, calls ConfigureServices to register
 * options, services, the API client and mapping profiles, then builds the provider. The
 * ApiClientFacade factory runs on first resolution; there, an invalid server address, an
 * unresolvable host, an expired token or a failed authorization becomes an
 * EnvironmentExitException carrying an exit code. Because the license service pulls its client
 * from that facade, resolving it can raise the same exceptions.
 */
using System;
using AI.Domain.Logic.Implementations;
using AI.Domain.Logic.Interfaces;
using AI.Enterprise.Mappings.Projects;
using AI.Enterprise.Mappings.Projects.SettingsFile;
using AI.Enterprise.Security.Jwt;
using AI.License;
using AI.License.Common;
using AI.Localization;
using AI.ScanAgent.Cli.BaseScanAgent;
using AI.ScanAgent.Cli.Processors;
using AI.ScanAgent.Cli.Providers.Interfaces;
using AI.ScanAgent.Cli.Providers.Services;
using AI.ScanAgent.Cli.Services;
using AI.ScanAgent.Common;
using AI.ScanAgent.Common.Abstract;
using AI.ScanAgent.Common.CommandLineHandling;
using AI.ScanAgent.Common.Exceptions;
using AI.ScanAgent.Common.Interfaces;
using AI.ScanAgent.Common.Options;
using AutoMapper;
using Messages.Exceptions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using NLog.Extensions.Logging;
using Utilities.Common.Compression;
using Utilities.Common.Extensions;
using TokenReader = AI.Enterprise.Security.Jwt.TokenReader;

namespace AI.ScanAgent.Cli.Helpers;

/// <summary>
/// Provides methods for building and configuring services within the application.
/// </summary>
internal static class ServiceProviderHelper
{
    /// <summary>
    /// Builds a service provider with configured dependency injection.
    /// </summary>
    /// <param name="commandParameters">The command parameters containing application-specific options.</param>
    /// <returns>An initialized <see cref="IServiceProvider"/> instance.</returns>
    internal static IServiceProvider BuildDi(CommandParameters commandParameters)
    {
        // Configuration is read once and registered as a singleton, so every consumer sees the
        // same IConfiguration instance.
        IConfiguration conf = ConfigurationHelper.GetConfiguration();
        var services = new ServiceCollection();

        services.AddSingleton(conf);
        services.AddLogging(loggingBuilder =>
        {
            // Ensure NLog is the only logging provider
            loggingBuilder.ClearProviders().AddNLog(); 
            // Alongside registering the provider, ConfigureNLog sets up NLog's own configuration.
            ConfigurationHelper.ConfigureNLog();
        });

        ConfigureServices(services, conf, commandParameters);

        // Every registration must happen before this call; services added to the collection
        // afterwards are not visible to the built provider.
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// Configures the services required for the application.
    /// </summary>
    /// <param name="services">The service collection to configure.</param>
    /// <param name="conf">The application configuration.</param>
    /// <param name="commandParameters">The command parameters containing application-specific options.</param>
    /// <exception cref="EnvironmentExitException">Thrown when a configuration error or authorization issue occurs.</exception>
    private static void ConfigureServices(IServiceCollection services, IConfiguration conf, CommandParameters commandParameters)
    {
        // The caller's CommandParameters instance is registered as-is, so all services share the
        // same parsed parameters.
        services.AddSingleton(commandParameters);

        services.AddTransient<IConfigProvider, ConfigProvider>();
        services.AddTransient<ILogLevelSetter, LogLevelSetter>();
        services.AddTransient<IConnectionSettingsSetter, ConnectionSettingsSetter>();

        // Binds the ServerConnectSettings configuration section to
        // IOptions<ServerConnectSettings>, which the facade factory below reads through Value.
        services.Configure<ServerConnectSettings>(conf.GetSection("ServerConnectSettings"));
        services.AddTransient<IVersionProvider>(_ => new VersionProvider("AI.Shell", "AI.Shell"));
        services.AddTransient<IVersionCheckService, VersionCheckService>();
        services.AddSingleton<ITokenReader, TokenReader>();
        services.AddTransient<ISettingsFileService, SettingsFileService>();

        services.AddSingleton<ICompressor, DotNetCompressor>();
        // As a singleton factory this runs at most once per provider, when ApiClientFacade or
        // ILicenseService is first resolved; Initialize must finish before the facade is returned.
        services.AddSingleton(f =>
        {
            ApiClientFacade apiClientFacade = new(f.GetService<ILogger<ApiClientFacade>>());
            try
            {
                apiClientFacade.Initialize(
                    f.GetService<ITokenReader>(),
                    f.GetRequiredService<ICompressor>(),
                    f.GetRequiredService<IOptions<ServerConnectSettings>>().Value);
            }
            catch (InvalidServerUriException ex)
            {
                // A malformed server URI and a host that cannot be resolved both map to the
                // InvalidServerAddress exit code.
                throw new EnvironmentExitException((int)ExitCode.InvalidServerAddress, ex);
            }
            catch (Exception ex) when (ex.TryGetExceptionOfType(out HttpRequestException? httpRequestException)
                                       && httpRequestException.InnerException.TryGetExceptionOfType(out System.Net.Sockets.SocketException? socketException)
                                       && socketException.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound)
            {
                throw new EnvironmentExitException((int)ExitCode.InvalidServerAddress, ex);
            }
            catch (Exception ex) when (ex.IsExceptionOfType<SecurityTokenExpiredException, UnauthorizedAccessException>())
            {
                throw new EnvironmentExitException((int)ExitCode.NotAuthorized, ex);
            }

            return apiClientFacade;
        });

        // The license service uses the facade's license API client, so resolving it forces facade
        // initialization and its exit-code handling.
        services.AddSingleton<ILicenseService>(f =>
        {
            ILogger<EnterpriseLicenseService> logger = f.GetRequiredService<ILogger<EnterpriseLicenseService>>();
            ApiClientFacade apiClientFacade = f.GetRequiredService<ApiClientFacade>();

            return new EnterpriseLicenseService(logger, apiClientFacade.EnterpriseLicenseApiClient);
        });

        services.AddTransient<ILocalization>(f => new AppLocalization(f.GetService<ILogger<AppLocalization>>()));

        // Registered as transient, so each resolution of BaseScanProcessor creates a new
        // ScanProcessor.
        services.AddTransient<BaseScanProcessor, ScanProcessor>();
        services.AddSingleton<ScanConsoleRunner>();
        // The mapper is built once from these four profiles; a mapping whose profile is not added
        // here is unknown to the shared IMapper.
        services.AddSingleton<IMapper>(f => new MapperConfiguration(mc =>
        {
            mc.AddProfile(new ReportsMappingProfile());
            mc.AddProfile(new ScanMappingProfile());
            mc.AddProfile(new ScanSettingsMappingProfile());
            mc.AddProfile(new AiprojSettingsFileMapperProfile());
        }).CreateMapper());

        // CachedScanStatusService and LicenseValidator are singletons, so any state they keep is
        // shared for the provider's lifetime.
        services.AddSingleton<CachedScanStatusService>();
        services.AddSingleton<LicenseValidator>();
    }
}
