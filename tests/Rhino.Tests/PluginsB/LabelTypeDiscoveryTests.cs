using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Text.RegularExpressions;
using DYMO.DLS.Runtime;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces;
using Xunit;

namespace Rhino.Tests.PluginsB
{
    /// <summary>
    /// Every plug-in's label type is found the way LabelTypeService asks for them, CreateMany&lt;ILabelType&gt;(),
    /// whether marked MEF [Export] or [DYMOExport] (015, 022). The types are counted, not made: making them needs WPF;
    /// their display names are read from the resource property each constructor assigns.
    /// </summary>
    public class LabelTypeDiscoveryTests
    {
        /// <summary>The plug-in assemblies (copied beside the tests by their project references) and their label types.</summary>
        private static readonly string[] PlugIns =
        {
            "DYMO.Rhino.ArcFlash", "DYMO.Rhino.AssetTracking", "DYMO.Rhino.MaterialsManagement", "DYMO.Rhino.PatchPanel",
            "DYMO.Rhino.PipeMarking", "DYMO.Rhino.RightToKnow", "DYMO.Rhino.General", "DYMO.Rhino.Flag",
            "DYMO.Rhino.VerticalBreaker", "DYMO.Rhino.110Block", "DYMO.Rhino.HeatShrink", "DYMO.Rhino.DistributionPanel",
            "DYMO.Rhino.SelfLam", "DYMO.Rhino.QuickLabel", "DYMO.Rhino.TerminalBlock", "DYMO.Rhino.HorizontalBreaker",
            "DYMO.Rhino.CableWrap",
        };

        [Fact]
        public void TheLocatorFindsEveryPlugInsLabelType()
        {
            var marked = new System.Collections.Generic.List<Type>();
            foreach (var name in PlugIns)
            {
                var assembly = Assembly.Load(name);
                ServiceLocator.Instance.RegisterAssembly(assembly);
                marked.AddRange(LoadableTypes(assembly).Where(IsLabelTypeExport));
            }

            // The arc flash, asset tracking, materials management, patch panel and right-to-know label types hold
            // WPF-typed members and can't be loaded here (on Windows all 18 are). _110Block and TerminalBlock are [DYMOExport].
            Assert.Superset(new[]
            {
                "CableWrapLabelType", "DistPanelLabelType", "FlagLabelType", "GeneralLabelType", "HeatShrinkLabelType",
                "HorizontalBreakerLabelType", "PipeMarkingType", "QuickLabelType", "SelfLamLabelType",
                "SheetSelfLamLabelType", "TerminalBlockLabelType", "VerticalBreakerLabelType", "_110BlockLabelType",
            }.ToHashSet(), marked.Select(t => t.Name).ToHashSet());
            Assert.Equal(marked.Count, ServiceLocator.Instance.CreateMany<ILabelType>().Count());

            // The home page makes one tile per display name: label types of different plug-ins differ in theirs.
            Assert.All(marked.GroupBy(DisplayName), tile => Assert.Single(tile.Select(t => t.Assembly).Distinct()));

            // The self-lam editors (tape, and sheet on an office printer) look up the cable of the current cassette
            // among the cassettes they name (BaseSelfLamEditorModel.setSelfLamCableDictionary).
            var selfLam = UserStrings("DYMO.Rhino.SelfLam").Where(s => Regex.IsMatch(s, @"^SelfLam\d")).ToHashSet();
            var cassettes = new[] { "DYMO XTL 500", "DYMO XTL 300" }.SelectMany(d => DZPrinter.CreateDummyPrinter(d, d).CompatiblePapers).Select(c => c.LabelID);
            Assert.Equal(9, selfLam.Count);
            Assert.Subset(cassettes.ToHashSet(), selfLam);
            Assert.Contains(SheetLabelInfoDictionary.instance.Values, sheet => selfLam.Contains(sheet.LabelID));
        }

        private static System.Collections.Generic.IEnumerable<string> UserStrings(string assemblyName)
        {
            using var pe = new PEReader(System.IO.File.OpenRead(Assembly.Load(assemblyName).Location));
            MetadataReader metadata = pe.GetMetadataReader();
            for (var handle = metadata.GetNextHandle(default(UserStringHandle)); !handle.IsNil; handle = metadata.GetNextHandle(handle))
            {
                yield return metadata.GetUserString(handle);
            }
        }

        /// <summary>The text a label type's constructor gives DisplayName: the static property read just before set_DisplayName.</summary>
        private static string DisplayName(Type labelType)
        {
            byte[] il = labelType.GetConstructor(Type.EmptyTypes).GetMethodBody().GetILAsByteArray();
            for (int i = 0; i + 10 <= il.Length; i++)
            {
                if (il[i] != 0x28 || (il[i + 5] != 0x28 && il[i + 5] != 0x6F)) continue; // call getter; call(virt) setter
                try
                {
                    if (labelType.Module.ResolveMethod(BitConverter.ToInt32(il, i + 6)).Name == "set_DisplayName")
                        return (string)labelType.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1)).Invoke(null, null);
                }
                catch (ArgumentException) { }
            }

            throw new InvalidOperationException(labelType + " gives DisplayName no property's text");
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); }
        }

        private static bool IsLabelTypeExport(Type type)
        {
            try
            {
                return type.GetCustomAttributes<System.ComponentModel.Composition.ExportAttribute>(false).Any(e => e.ContractType == typeof(ILabelType))
                    || type.GetCustomAttributes<DYMOExportAttribute>(false).Any(e => e.ContractType == typeof(ILabelType));
            }
            catch (Exception ex) when (ex is TypeLoadException || ex is System.IO.FileNotFoundException) { return false; }
        }
    }
}
