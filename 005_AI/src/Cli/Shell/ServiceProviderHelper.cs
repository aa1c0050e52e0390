/*
 * Builds the command-line shell's dependency-injection container. It loads configuration and
 * registers it along with logging, whose minimum level is parsed from a string. It then registers
 * version, token and server-connection services. When scan infrastructure is requested, it also
 * registers an API client facade, a license service built on that facade, localization, a scan
 * processor and one AutoMapper instance made from four profiles. Failures while the facade starts
 * up are turned into environment exit exceptions that carry specific exit codes.
 */
using System;
using System.Net.Sockets;
using AI.Cli.Shell.Services;
using AI.Common.Exceptions;
using AI.Common.Interfaces;
using AI.Common.Options;
using AI.Cli.Shell.Helpers;
using AI.Enterprise.Mappings.Projects;
using AI.Enterprise.Mappings.Projects.SettingsFile;
using AI.Enterprise.Security.Jwt;
using AI.License;
using AI.Localization;
using Logger.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using AutoMapper;
using AI.Enterprise.Mappings;

using System.Net.Http;
using Microsoft.IdentityModel.Tokens;

namespace AI.Cli.Shell
{
    internal static class ServiceProviderHelper
    {
        /// <summary>
        /// Passing false for needInitScanInfrastructure leaves out the facade, license, scan,
        /// localization and mapper registrations, so GetService returns null for them on the
        /// returned provider.
        /// </summary>
        internal static IServiceProvider BuildDi(string logLevel, bool needInitScanInfrastructure = true) {
            ServiceCollection services = new ServiceCollection();

            IConfigurationRoot config = ConfigurationHelper.GetConfiguration();

            services
                .AddSingleton(config)
                .AddLogging(loggingBuilder =>
                {
                    // Removes any default providers before the level is applied; this method adds
                    // no provider of its own.
                    loggingBuilder.ClearProviders();
                    loggingBuilder.SetMinimumLevel(GetLogLevel(logLevel));
                });
                

            ConfigureServices(services, config, needInitScanInfrastructure);

            return services.BuildServiceProvider();
        }

        /// <summary>
        /// Parsing ignores case, so "debug" gives LogLevel.Debug, and numeric text such as "4"
        /// gives Error; null or unknown text falls back to Information.
        /// </summary>
        private static LogLevel GetLogLevel(string logLevelInput) {
            return Enum.TryParse(logLevelInput, true, out LogLevel logLevel)
                ? logLevel
                : LogLevel.Information;
        }

        private static void ConfigureServices(IServiceCollection services, IConfiguration conf, bool needInitScanInfrastructure) {
            services.Configure<ServerConnectSettings>(conf.GetSection("ServerConnectSettings"));
            services.AddTransient<IVersionProvider, VersionProvider>();
            services.AddTransient<IVersionCheckService, VersionCheckService>();

            services.AddSingleton<ITokenReader, TokenReader>();

            if (needInitScanInfrastructure) {
                // The factory runs on the first resolution, not when the container is built, so
                // Initialize and the exception mapping below happen at that moment.
                services.AddSingleton<ApiClientFacade>(f =>
                {
                    var apiClientFacade = new ApiClientFacade(
                        f.GetService<ILogger<ApiClientFacade>>());

                    try {
                        apiClientFacade.Initialize(
                            f.GetService<ITokenReader>(),
                            f.GetService<IOptions<ServerConnectSettings>>().Value);
                    }
                    catch (Messages.Exceptions.InvalidServerUriException ex) {
                        throw new EnvironmentExitException(ExitCode.ServerUriIsNotValid, ex);
                    }
                    catch (Exception ex) when (ex.TryGetExceptionOfType<HttpRequestException>(out HttpRequestException reqEx)
                        && reqEx.InnerException.TryGetExceptionOfType<SocketException>(out SocketException socketEx)
                        && socketEx.SocketErrorCode == SocketError.HostNotFound) {
                        throw new EnvironmentExitException(ExitCode.ServerUriIsNotValid, ex);
                    }
                    catch (Exception ex) when (ex.IsExceptionOfType<SecurityTokenExpiredException, UnauthorizedAccessException>()) {
                        throw new EnvironmentExitException(ExitCode.AccesTokenIsNotValid, ex);
                    }

                    return apiClientFacade;
                });

                // Resolving the license service forces the facade singleton to be created, so the
                // facade's initialization exit exceptions can also surface here.
                services.AddSingleton<global::License.Common.ILicenseService>(f => {
                    var logger = f.GetService<ILogger<EnterpriseLicenseService>>();
                    
                    var configuredLogger = new ConfiguredMicrosoftLogger(logger);

                    var apiClientFacade = f.GetService<ApiClientFacade>();

                    var licenseService = new EnterpriseLicenseService(configuredLogger,
                        apiClientFacade.EnterpriseLicenseApiClient);

                    return licenseService;
                });

                services.AddTransient<ScanProcessor>();

                // Registered as transient, so each resolution creates a new AppLocalization with
                // its own logger.
                services.AddTransient<ILocalization>((f) =>
                {
                    var logger = f.GetService<ILogger<AppLocalization>>();
                    var loc = new AppLocalization(logger);

                    return loc;
                });

                // The mapper configuration is built right away during registration, not on first
                // use, and the resulting single instance is shared.
                IMapper mapper = new MapperConfiguration(mc =>
                {
                    mc.AddProfile(new ReportsMappingProfile());
                    mc.AddProfile(new ProjectMappingProfile());
                    mc.AddProfile(new ScanSettingsMappingProfile());
                    mc.AddProfile(new AiprojSettingsFileMapperProfile());
                }).CreateMapper();
                services.AddSingleton(mapper);
            }
        }
    }
}
