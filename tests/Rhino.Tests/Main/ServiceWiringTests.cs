using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using DYMO.CrossPlatform.Common.ServiceLocator;
using Xunit;

namespace Rhino.Tests.Main
{
    /// <summary>
    /// The program's services are found by the service locator from its own assemblies (026, 029, 028),
    /// by their contract, without making them (making most of them needs WPF).
    /// </summary>
    public class ServiceWiringTests
    {
        private static readonly Assembly[] ProgramAssemblies =
        {
            typeof(DYMO.Rhino.Common.Interfaces.ILabelType).Assembly,
            typeof(DYMO.Rhino.Services.TemplateService.TemplatePackReader).Assembly,
            typeof(DYMO.Rhino.Main.Services.ApplicationSettings).Assembly,
        };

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
            Assert.True(exports.Count >= 20, "program services found: " + exports.Count);

            var createMany = typeof(ServiceLocator).GetMethod(nameof(ServiceLocator.CreateMany));
            foreach (var contract in exports)
            {
                var found = (IEnumerable)createMany.MakeGenericMethod(contract.Key).Invoke(ServiceLocator.Instance, null);
                Assert.True(found.Cast<object>().Count() >= contract.Count(), "not found: " + contract.Key.FullName);
            }
        }

        private static DYMOExportAttribute[] SafeExports(Type type)
        {
            try { return type.GetCustomAttributes<DYMOExportAttribute>(false).ToArray(); }
            catch (Exception ex) when (ex is TypeLoadException || ex is System.IO.FileNotFoundException) { return new DYMOExportAttribute[0]; }
        }
    }
}
