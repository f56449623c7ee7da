/*
 * Registers the flag layout as an ILabelType through a MEF export, setting its names, editor key,
 * file extension, factory, icon and toolbox placement in the constructor.
 */
using System;
using System.ComponentModel.Composition;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common;
using DYMO.WPFCommon.DataSerialization;
using DYMO.Rhino.Common.Enums;
using System.Windows.Media.Imaging;

namespace DYMO.Rhino.Flag
{
	/// <summary>
	/// Provides the specific for the Flag layout type behaviour that is used.
	/// </summary>
	[Export(typeof(ILabelType))]
	public class FlagLabelType : BaseLabelType<FlagEditorState>
	{
		public FlagLabelType()
		{
            MetadataName = "Flag";
            DisplayName = Resources.LocalizationResources.FlagLabelLoc.LabelType;
            LabelLayout = DYMO.Common.ELabelLayoutType.Flag;
            // Matches the name FlagEditorState passes to its base constructor.
            Editor = "FlagEditor";
            FileExtension = ".FlagJob";
            // One factory per label type object, so its stored cable gap persists across updates.
            LabelFactory = new FlagLabelFactory();
            DefaultDataSerializationDirection = ESerializationDirection.XmlToLabel;
            TemplateType = ETemplateType.Single;
            DataRecallType = DYMO.Common.DataRecallLauout.MultiPage;
            // Pack URI that loads flag.png from this assembly's resources.
            EditorIcon = new BitmapImage(new Uri("pack://application:,,,/DYMO.Rhino.Flag;component/Resources/Images/flag.png"));
            GroupType = ELabelTypeGroup.Group2;
            TemplateType = ETemplateType.Multi;
            ToolBoxPosition.Add(60);
            ToolBoxPosition.Add(235);
		}
	}
}
