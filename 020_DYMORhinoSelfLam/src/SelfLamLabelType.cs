/*
 * Registers the cassette SelfLam label type through MEF. It ties the "SelfLamEditor" editor, the
 * die-only layout, the ".SLJob" extension and a SelfLamLabelFactory to SelfLamEditorState. The
 * editor string matches the name in SelfLamEditorViewModel's LabelEditorExport attribute. It
 * differs from the sheet label type only in layout and editor name.
 */
namespace DYMO.Rhino.SelfLam
{
    using DYMO.Common;
    using DYMO.Rhino.Common;
    using DYMO.Rhino.Common.Enums;
    using DYMO.Rhino.Common.Interfaces;
    using DYMO.WPFCommon.DataSerialization;
    using System;
    using System.ComponentModel.Composition;
    using System.Windows.Media.Imaging;

    [Export(typeof(ILabelType))]
    public class SelfLamLabelType : BaseLabelType<SelfLamEditorState>
    {
        public SelfLamLabelType()
            : base()
        {
            this.MetadataName = "Self Lam";
            DisplayName = SelfLam.Resources.LocalizationResources.SelfLamLoc.LabelType;
            // OnlyDie is the layout that BaseSelfLamEditorModel tests a cassette's layout type
            // against before it handles the cassette.
            this.LabelLayout = ELabelLayoutType.OnlyDie;
            this.Editor = "SelfLamEditor";
            this.FileExtension = ".SLJob";
            this.LabelFactory = new SelfLamLabelFactory();
            this.DefaultDataSerializationDirection = ESerializationDirection.CloudStorage;
            this.EditorIcon = new BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.SelfLam;component/Resources/Images/self-laminating-cable-wrap.png"));
            this.GroupType = ELabelTypeGroup.Portable;
            this.TemplateType = ETemplateType.DYMOConnect;
            this.DataRecallType = DataRecallLauout.Multirow;
            this.ToolBoxPosition.Add(44d);
            this.ToolBoxPosition.Add(356d);
        }
    }
}
