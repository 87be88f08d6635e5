/*
 * Provides container registration helpers, most of them driven by AppSettings values. They choose
 * the authorization service, set up the HTTP clients and settings for the remote document API, and
 * register each task pool so its concrete type and interface share one instance. They also choose
 * between a real and a no-op telemetry collector. Missing or unparsable settings throw, either
 * here at registration or, for the API settings, when those options are first resolved.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Reflection;
using CryptoPortal.EMail;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Metrics;
using CryptoPortal.Logic.Models;
using CryptoPortal.Metrics;
using CryptoPortal.Photon;
using CryptoPortal.Tasks;
using Photon.Api.Client.Clients.v2._0;
using Photon.Api.Client.Interfaces.v2._0;
using Photon.Api.Client.Settings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace CryptoPortal.Infrastructure.DependencyInjection
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddAuthorizationService(this IServiceCollection services)
        {
            var identityProviderString = ConfigurationManager.AppSettings["IdentityProvider"];
            // Parsing ignores case, and Enum.TryParse also accepts numeric strings. A missing or
            // unknown name throws.
            if (!Enum.TryParse(identityProviderString, ignoreCase: true, out IdentityProviderType identityProvider))
            {
                throw new InvalidOperationException($"Неизвестный IdentityProvider: '{identityProviderString}'");
            }

            // Only Roox selects RooxAuthorizationService, and every other parsed value gets
            // PhotonAuthorizationService.
            if (identityProvider == IdentityProviderType.Roox)
            {
                services.AddSingleton<IAuthorizationService, RooxAuthorizationService>();
            }
            else
            {
                services.AddSingleton<IAuthorizationService, PhotonAuthorizationService>();
            }

            return services;
        }

        public static IServiceCollection AddPhotonApiClients(this IServiceCollection services)
        {
            // The handler is transient because the HTTP client factory builds a new handler chain
            // for each handler lifetime, and each chain needs its own instance.
            services.AddTransient<AccessTokenDelegatingHandler>();

            // Every client of the factory (the named one below and the default one that the
            // authorization services take) goes through the proxy set in Options.
            services.ConfigureHttpClientDefaults(builder => builder.ConfigurePrimaryHttpMessageHandler(() => new HttpClientHandler { Proxy = Global.Proxy }));

            services
                .AddHttpClient("Photon.Api.AccessTokenHttpClientName")
                .AddHttpMessageHandler<AccessTokenDelegatingHandler>();

            // This lambda runs when the options are first resolved, not during registration, so a
            // missing or non-integer timeout throws at that later point.
            services.AddOptions<PhotonApiSettings>().Configure(settings =>
            {
                if (!int.TryParse(ConfigurationManager.AppSettings["PhotonApiHttpClientTimeout"], out var photonApiHttpClientTimeout))
                {
                    throw new Exception("PhotonApi http client timeout wasn't initialized");
                }

                settings.Url = ConfigurationManager.AppSettings["PhotonApi"];
                settings.Timeout = (double)photonApiHttpClientTimeout;
                settings.ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            });
            // TryAdd keeps any factory registered earlier instead of replacing it.
            services.TryAddSingleton<IPhotonClientV2Factory, PhotonClientV2Factory>();

            return services;
        }

        /// <summary>
        /// The interface resolves by forwarding to the concrete singleton, so both give the same
        /// pool object. Registering the interface with its own implementation type would create a
        /// second, separate pool.
        /// </summary>
        public static IServiceCollection AddIncomeDocumentTasksPool(this IServiceCollection services)
            => services
                .AddSingleton<IncomeDocumentTasksPool>()
                .AddSingleton<ITasksPool<IncomeDocumentInfo>>(x => x.GetRequiredService<IncomeDocumentTasksPool>());

        public static IServiceCollection AddPrintFormTasksPool(this IServiceCollection services)
            => services
                .AddSingleton<PrintFormTasksPool>()
                .AddSingleton<IPrintFormTasksPool>(x => x.GetRequiredService<PrintFormTasksPool>());
        public static IServiceCollection AddOutcomeDocumentTasksPool(this IServiceCollection services)
            => services
                .AddSingleton<OutcomeDocumentTasksPool>()
                .AddSingleton<ITasksPool<OutcomeDocumentInfo>>(x => x.GetRequiredService<OutcomeDocumentTasksPool>());

        public static IServiceCollection AddOperationTelemetryCollectors(this IServiceCollection services)
        {
            if (!bool.TryParse(ConfigurationManager.AppSettings["CollectTelemetry"], out var isTelemetryCollectingEnabled))
            {
                throw new Exception("Telemetry collection settings wasn't initialized");
            }
            
            // The collector is built once, here at registration, and that same object is
            // registered under all three interfaces, so all three kinds of operation report into
            // one collector.
            var collector = isTelemetryCollectingEnabled ? (IOperationsTelemetryCollector)new OperationsTelemetryCollector()
                                                         : (IOperationsTelemetryCollector)new NoopTelemetryCollector();

            return services.AddSingleton<IFilePreparingForSendingOperationTelemetryCollector>(collector)
                           .AddSingleton<IFileSendingOperationTelemetryCollector>(collector)
                           .AddSingleton<IFileConsumingOperationTelemetryCollector>(collector);
        }
    }
}
