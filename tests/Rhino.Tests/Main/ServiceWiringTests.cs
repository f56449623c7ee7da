using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.Main;
using Xunit;

namespace Rhino.Tests.Main
{
    /// <summary>
    /// The start's wiring: from the assemblies the start loads (the program and the DYMO.Rhino.* assemblies beside
    /// it), the service locator finds every exported service by its contract, and MEF finds every exported label
    /// editor by its editor name as an ILabelEditor (making one needs WPF, so it is not made here).
    /// </summary>
    public class ServiceWiringTests
    {
        private static readonly Assembly[] ProgramAssemblies = StartAssemblies();

        private static Assembly[] StartAssemblies()
        {
            Bootstrapper.LoadPlugIns(AppContext.BaseDirectory);
            return Bootstrapper.PlugIns.Concat(new[] { typeof(Bootstrapper).Assembly }).ToArray();
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); }
        }

        [Fact]
        public void EveryExportedServiceIsFoundByItsContract()
        {
            var exports = ProgramAssemblies.SelectMany(LoadableTypes)
                .SelectMany(type => SafeExports(type).Select(export => export.ContractType))
                .GroupBy(contract => contract)
                .ToList();
            // The services the program asks the locator for, as far as their classes load here (the data, help,
            // keyboard-shortcut and user-interaction services hold WPF-typed members).
            Assert.Superset(new[]
            {
                "IApplicationSettings", "IConsumableServiceStrategy", "IDataMappingService", "IDataValidationService",
                "IEditorStateService", "IFavoriteFilesService", "IHomePageViewModel", "IHttpService", "IJobFileService",
                "ILabelService", "ILabelTypeService", "ILibraryService", "IPrinterService", "IPrintingStrategy",
                "IScreenDPIHelper", "ISKUService", "ITemplateService", "IUndoService", "IUpdateService",
            }.ToHashSet(), exports.Select(contract => contract.Key.Name).ToHashSet());

            var createMany = typeof(ServiceLocator).GetMethod(nameof(ServiceLocator.CreateMany));
            foreach (var contract in exports)
            {
                var found = (IEnumerable)createMany.MakeGenericMethod(contract.Key).Invoke(ServiceLocator.Instance, null);
                Assert.True(found.Cast<object>().Count() >= contract.Count(), "not found: " + contract.Key.FullName);
            }
        }

        [Fact]
        public void EveryExportedEditorIsFoundByItsEditorNameAsALabelEditor()
        {
            var editors = ProgramAssemblies.SelectMany(LoadableTypes)
                .Select(type => new { type, export = SafeEditorExport(type) })
                .Where(e => e.export != null)
                .ToList();
            // The patch panel, heat shrink and vertical breaker editors hold WPF-typed members and cannot be loaded
            // here (on Windows all 18 are).
            Assert.Superset(new[]
            {
                "110BlockEditor", "ArcFlashEditor", "AssetTrackingEditor", "CableWrapEditor", "DistributionPanelEditor",
                "FlagEditor", "GeneralEditor", "HorizontalBreakerEditor", "MaterialsManagementEditor", "PipeMarkingEditor",
                "QuickLabelEditor", "RightToKnowEditor", "SelfLamEditor", "SheetEditor", "TerminalBlockEditor",
            }.ToHashSet(), editors.Select(e => e.export.EditorType).ToHashSet());

            foreach (var editor in editors)
            {
                // MainWindowViewModel.SelectEditor: the export found for the label type's editor name, cast to ILabelEditor.
                Assert.True(typeof(ILabelEditor).IsAssignableFrom(editor.type), editor.type + " is no ILabelEditor");
                Assert.NotNull(Bootstrapper.FindEditor(editor.export.EditorType));
            }
            Assert.Null(Bootstrapper.FindEditor("NoSuchEditor"));
        }

        private static LabelEditorExportAttribute SafeEditorExport(Type type)
        {
            try { return type.GetCustomAttribute<LabelEditorExportAttribute>(false); }
            catch (Exception ex) when (ex is TypeLoadException || ex is System.IO.FileNotFoundException) { return null; }
        }

        private static DYMOExportAttribute[] SafeExports(Type type)
        {
            try { return type.GetCustomAttributes<DYMOExportAttribute>(false).ToArray(); }
            catch (Exception ex) when (ex is TypeLoadException || ex is System.IO.FileNotFoundException) { return new DYMOExportAttribute[0]; }
        }
    }
}
