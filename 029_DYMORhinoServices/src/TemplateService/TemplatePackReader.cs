using System.Globalization;
using System.Reflection;
using System.Resources;
using DYMO.Common;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Misc;
using DYMO.Rhino.Common.Templates;

namespace DYMO.Rhino.Services.TemplateService
{
	public class TemplatePackReader
	{
		public static ITemplatePack ReadTemplatePack(string assemblyLocation)
		{
			ITemplatePack templatePack = null;

			//Load this assembly for inspection
			var testAssembly = Assembly.LoadFile(assemblyLocation);

			//Load the manifest resource containing our template pack
			var assemblyName = testAssembly.GetName().Name;

			using (var resourcestream = testAssembly.GetManifestResourceStream($"{assemblyName}.TemplatePack.xml"))
			{
				//Deserialize the stream into a template pack
				if (resourcestream != null)
				{
					TemplatePack pak;
					using (new ScopeUSLocale())
					{
						pak = XMLSerializationHelpers.Deserialize<TemplatePack>(resourcestream);
					}

					//Create our resource manager for translations
					var mgr = new ResourceManager($"{assemblyName}.TemplateStrings", testAssembly);
					pak.ResourceManager = mgr;

					//Create our resource manager provider and translate our template/template objects
					var manager = new ResourceManagerProvider(mgr);

					foreach (var template in pak.Templates)
					{
						TemplateHelpers.TranslateTemplateProperties(template, CultureInfo.CurrentUICulture.Name, manager);
						TemplateHelpers.TranslateLabelObjects(template, CultureInfo.CurrentUICulture.Name, manager);
					}

					//Save our deserialized stream
					templatePack = pak;
				}
			}

			return templatePack;
		}
	}
}
