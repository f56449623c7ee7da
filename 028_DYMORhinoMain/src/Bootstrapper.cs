using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Prism.Common.Services;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Rhino.Main.Services;

namespace DYMO.Rhino.Main
{
    public static class Bootstrapper
    {
        /// <summary>The label-editor plug-ins, which the build lays beside the program.</summary>
        public const string PlugInPattern = "DYMO.Rhino.*.dll";

        public static CompositionContainer Container { get; private set; }

        public static IList<Assembly> PlugIns { get; private set; } = new List<Assembly>();

        public static void Run(string programFolder)
        {
            var settings = (Properties.Settings)Properties.Settings.Default;
            ApplyLanguage(settings.Language);
            ServiceLocator.Instance.RegisterInstance<IDYMOLogging>(new LoggingService(settings.CompanyName, settings.ProductName));
            Microsoft.Practices.ServiceLocation.ServiceLocator.SetLocatorProvider(() => new CommonServiceLocatorAdapter(ServiceLocator.Instance));
            LoadPlugIns(programFolder);
        }

        /// <summary>Shows the program's texts in the language (a Windows language id) from here on.</summary>
        private static void ApplyLanguage(int language)
        {
            try
            {
                CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(language);
            }
            catch (CultureNotFoundException)
            {
            }
        }

        /// <summary>
        /// Opens the job file named first on the command line (a job file opened from the desktop). Returns the
        /// message for a file that is missing or is no job file, otherwise null.
        /// </summary>
        public static string OpenJobFile(string[] args, IJobFileService jobFiles)
        {
            if (args.Length == 0)
            {
                return null;
            }

            if (!File.Exists(args[0]))
            {
                return CommandLineLoc.JobFileNotFound;
            }

            if (JobFileService.ReadJobFile(args[0]) == null)
            {
                return CommandLineLoc.NoJobFile;
            }

            jobFiles.OpenJobFile(args[0]);
            return null;
        }

        /// <summary>Loads the plug-ins in the folder and makes their exports known to the locator and to MEF.</summary>
        public static void LoadPlugIns(string programFolder)
        {
            PlugIns = Directory.GetFiles(programFolder, PlugInPattern).Select(Assembly.LoadFrom).ToList();
            var catalog = new AggregateCatalog();
            foreach (Assembly plugIn in PlugIns)
            {
                ServiceLocator.Instance.RegisterAssembly(plugIn);
                catalog.Catalogs.Add(new TypeCatalog(LoadableTypes(plugIn)));
            }

            Container = new CompositionContainer(catalog);
            var batch = new CompositionBatch();
            AddLocatorExport<IApplicationSettings>(batch);
            AddLocatorExport<IJobFileService>(batch);
            Container.Compose(batch);
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(type => type != null);
            }
        }

        /// <summary>Serves a MEF import of T with the locator's service, made when first asked.</summary>
        private static void AddLocatorExport<T>(CompositionBatch batch)
        {
            var metadata = new Dictionary<string, object>
            {
                { CompositionConstants.ExportTypeIdentityMetadataName, AttributedModelServices.GetTypeIdentity(typeof(T)) }
            };
            batch.AddExport(new Export(AttributedModelServices.GetContractName(typeof(T)), metadata,
                () => ServiceLocator.Instance.CreateTypeFromInterface<T>()));
        }

        /// <summary>A new editor exported under the editor name a label type gives (ILabelType.Editor), or null.</summary>
        public static Export FindEditor(string editorName)
        {
            var import = new ContractBasedImportDefinition(
                AttributedModelServices.GetContractName(typeof(ILabelEditor)),
                AttributedModelServices.GetTypeIdentity(typeof(ILabelEditor)),
                null, ImportCardinality.ZeroOrMore, false, false, CreationPolicy.NonShared);
            return Container.GetExports(import)
                .FirstOrDefault(export => Equals(export.Metadata["EditorType"], editorName));
        }
    }
}
