/*
 * Translates a template in place for one language through an ITranslationProvider. It covers both
 * the text objects on its labels and the template properties the template lists for translation.
 */
using System.Linq;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.Templates
{
    public static class TemplateHelpers
    {
        public static void TranslateLabelObjects(LabelTemplate template, string lang, ITranslationProvider provider)
        {
            if (template.Labels != null && template.Labels.Count > 0)
            {
                foreach (var label in template.Labels)
                {
                    var textObjects = label.LabelObjects.Cast<LabelObject>().Where(obj => obj is TextObject).Cast<TextObject>();
                    foreach (var textObj in textObjects)
                    {
                        // The object's whole text is the lookup key; a null or empty translation
                        // leaves the object unchanged.
                        string translation = provider.GetString(textObj.StyledText.String, lang);
                        if (!string.IsNullOrEmpty(translation))
                        {
                            // The new StyledText carries a single style. That style keeps the
                            // original font info and the hue scale of the first text element, and
                            // its color is blended from the foreground and background by that hue
                            // scale. Other per-run styling is not carried over.
                            int HueScale = textObj.StyledText.Elements.First().Attributes.HueScale;
                            System.Windows.Media.Color newColor = Tools.BlendWithColor(textObj.ForegroundColor, textObj.BackgroundColor, HueScale);
                            textObj.StyledText = new StyledText(translation, new TextStyle(
                                textObj.StyledText.FontInfo, newColor, HueScale));
                        }
                    }
                }
            }
        }

        public static void TranslateTemplateProperties(LabelTemplate template, string lang, ITranslationProvider provider)
        {
            foreach (string propertyName in template.PropertiesNeedingTranslation)
            {
                // Reflection uses the runtime type, so a subclass property with the listed name is
                // found. LabelTemplate has no Description property, so that name falls through to
                // the Properties dictionary.
                var property = template.GetType().GetProperty(propertyName);
                if (property != null)
                {
                    string strValue = (string)property.GetValue(template, null);
                    // The provider's result replaces the value unless it is null or empty.
                    string translated = provider.GetString(strValue, lang);
                    if (!string.IsNullOrEmpty(translated))
                        property.SetValue(template, translated, null);
                }
                else if (template.Properties.ContainsKey(propertyName))
                {
                    string translated = provider.GetString(template.Properties[propertyName], lang);
                    if (!string.IsNullOrEmpty(translated))
                        template.Properties[propertyName] = translated;
                }
            }
        }
    }
}
