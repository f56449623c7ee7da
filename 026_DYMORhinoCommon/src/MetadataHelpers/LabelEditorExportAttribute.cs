/*
 * Exports the marked class to MEF as an ILabelEditor. It carries the editor name and label layout
 * as export metadata, which Bootstrapper.FindEditor matches by EditorType against a requested
 * editor name.
 */
using System;
using System.ComponentModel.Composition;
using DYMO.Common;
using DYMO.Rhino.Common.Interfaces;

namespace DYMO.Rhino.Common.MetadataHelpers
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class LabelEditorExportAttribute : ExportAttribute, ILabelEditorCapabilities
    {
        public LabelEditorExportAttribute(string editorType, ELabelLayoutType labelLayout)
            : base(typeof(ILabelEditor))
        {
            EditorType = editorType;
            LabelLayout = labelLayout;
        }

        public string EditorType { get; }

        public ELabelLayoutType LabelLayout { get; }
    }
}
