using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Templates;
using System.IO;
using System.Reflection;
using System.Resources;
using DYMO.Common;
using System.Globalization;

namespace PatchPanelTemplatePack
{
  /*
   * Not a fan of this, but it's easier than managing patch panel templates as build 
   * artifacts.  Instead, this reads the embedded templatepack string and dereferences
   * the marked strings into the localized equivalents.  We can get away with this here, but you'll
   * have to reference the localized strings everywhere else.
   */
  public class TemplatePackReader
  {
    public ITemplatePack ReadTemplatePack(string assemblyLocation)
    {
      ITemplatePack result = null;
      Assembly assembly = Assembly.LoadFile(assemblyLocation);
      string baseName = assembly.GetName().Name;

      using (Stream templateStream = assembly.GetManifestResourceStream(baseName + ".TemplatePack.xml"))
      if (templateStream != null)
      {
        TemplatePack templatePack = XMLSerializationHelpers.Deserialize<TemplatePack>(templateStream);
        ResourceManager resourceManager = new ResourceManager(baseName + ".TemplateStrings", assembly);

        foreach (LabelTemplate label in templatePack.Templates)
        {
          //Iterate over all localized properties by name and iterate the localized values
          foreach (string propName in label.PropertiesNeedingTranslation)
          {
            PropertyInfo prop = label.GetType().GetProperty(propName);
            string localizedResourceName = (string)prop.GetValue(label, null);
            string localizedString = resourceManager.GetString(localizedResourceName, CultureInfo.CurrentCulture);
            prop.SetValue(label, localizedString, null);
          }
        }

        result = templatePack;
      }

      return result;
    }
  }
}
