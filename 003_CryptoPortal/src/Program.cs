/*
 * Starts the Windows Forms application: sets the working folder, loads the global configuration,
 * builds the dependency-injection container and runs frmMain until its window closes.
 * AddCryptoPortalServices registers every service as a singleton, so forms, processors and pools
 * share one instance of each.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Windows.Forms;
using CryptoPortal.Helpers;
using CryptoPortal.Infrastructure.DependencyInjection;
using CryptoPortal.Logic;
using CryptoPortal.Logic.DeclinesSearcher;
using CryptoPortal.Logic.DocumentJobsProcessing;
using CryptoPortal.Logic.DocumentsProcessing;
using CryptoPortal.Logic.EdtArchiveBuilder;
using CryptoPortal.Logic.Models.PackageEd;
using CryptoPortal.Logic.NewDocumentsSearcher;
using CryptoPortal.Logic.Services;
using CryptoPortal.Photon;
using CryptoPortal.Services;
using Microsoft.Extensions.DependencyInjection;
using Pelsalio;

namespace CryptoPortal
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // NLog.config and the data files are found relative to the program's folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Loaded before the container is built, because the log setup right after it reads
            // Global.Config.MaxArchiveLogFilesCount.
            Global.LoadAndInitGlobalConfig(Global.XmlConfigFullPath);

            // Disposing the provider when Application.Run returns also disposes the disposable
            // singletons it created, frmMain among them.
            using (var serviceProvider = new ServiceCollection().AddCryptoPortalServices().BuildServiceProvider())
            {
                serviceProvider.GetRequiredService<NLogConfiguration>().SetMaxArchiveFiles(Global.Config.MaxArchiveLogFilesCount);
                // Resolving frmMain builds its whole dependency graph; a missing registration
                // fails here with an exception before any window appears.
                Application.Run(serviceProvider.GetRequiredService<frmMain>());
            }
        }

        /// <summary>
        /// The program's container: the Add… extensions plus every service the forms, processors and
        /// pools take. Forms other than frmMain are made by IFormsFactory and need no registration.
        /// </summary>
        public static IServiceCollection AddCryptoPortalServices(this IServiceCollection services)
        {
            services
                .AddAuthorizationService()
                .AddPhotonApiClients()
                .AddIncomeDocumentTasksPool()
                .AddOutcomeDocumentTasksPool()
                .AddPrintFormTasksPool()
                .AddOperationTelemetryCollectors();

            services.AddSingleton<IFormsFactory, FormsFactory>();
            services.AddSingleton<IPhotonService, PhotonService>();
            services.AddSingleton<NLogConfiguration>();
            // The container hands out the existing RenteVo.Instance instead of creating a logger.
            services.AddSingleton<ILogger>(sp => RenteVo.Instance);
            services.AddSingleton<IExtendedLogSettings, ExtendedLogSettings>();
            services.AddSingleton<ITimeService, TimeService>();
            // Registered as a ready instance, so every consumer gets this same FileSystem object.
            services.AddSingleton<IFileSystem>(new FileSystem());
            services.AddSingleton<IDocumentFilesManager, DocumentFilesManager>();
            services.AddSingleton<ISignatureService, SignatureService>();
            services.AddSingleton<IPackageEdFactory, PackageEdFactory>();
            services.AddSingleton<IEdtArchiveBuilder, EdtArchiveBuilder>();
            services.AddSingleton<IErrorNotifier, ErrorNotifier>();
            services.AddSingleton<OutcomeDocumentProcessor>();
            services.AddSingleton<IncomeDocumentProcessor>();
            services.AddSingleton<DocumentJobProcessor>();
            // Singleton, so its _dbLock is shared by every caller of the jobs database, including
            // the background service registered next.
            services.AddSingleton<IDocumentJobsService, DocumentJobsService>();
            services.AddSingleton<IDocumentJobStatusBackgroundService, DocumentJobStatusBackgroundService>();
            services.AddSingleton<IDeclinesSearcher, DeclinesSearcher>();
            services.AddSingleton<NewIncomeDocumentsSearcher>();
            services.AddSingleton<NewOutcomeDocumentsSearcher>();
            services.AddSingleton<CryptoPortalProcessors>();
            services.AddSingleton<frmMain>();

            return services;
        }
    }
}
