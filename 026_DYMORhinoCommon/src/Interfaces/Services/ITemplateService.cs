using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Labels.LabelFactories;
using DYMO.Rhino.Common.Templates;
using System;
using System.Collections.Generic;

namespace DYMO.Rhino.Common.Interfaces.Services
{
    public interface ITemplateService : IDYMOService
    {
        LabelTemplate CurrentTemplate { get; set; }
        TemplatePack AvailableTemplates { get; }
        LabelTemplate TemplateFromCurrentLabel { get; }

        void SaveAsDefault();
        void ResetCustomDefaults(ILabelType labelType);
        EditorState SaveAsDefaultItem { get; }
        void ApplySetAsDefaultTemplate(EditorState editorState);
        void UpdateTemplate();
        void UpdateColors();
        void UpdateColorsAfterCassetteChange();
        bool AreTemplatesAvailable(ILabelType labelType);
        /// <summary>
        /// Get list of Template pack for provided label.
        /// </summary>
        /// <param name="labelType"></param>
        /// <returns></returns>
        ITemplatePack GetTemplates(ILabelType labelType);
        /// <summary>
        /// Get list of all available label and template information.
        /// </summary>
        List<ITemplatePack> TemplatePacks { get; set; }
        /// <summary>
        /// Get the template version string reported by the XML file's <Version> element.
        /// Returns a zero Version when the label type or its template pack can't be found.
        /// </summary>
        /// <param name="labelTypeName"> The name of the LabelType whose template version is requested. </param>
        /// <returns> A <see cref="Version"/> parsed from the XML file's <Version> element, or Version() if the lavbel type or template pkack delements can't be found. </returns>
        Version GetTemplateVersion(string labelTypeName);
    }
}
