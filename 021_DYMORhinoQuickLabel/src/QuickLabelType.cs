/*
 * Registers the quick label type through MEF as an ILabelType and sets all its settings in the
 * constructor: continuous paper with outlining, auto layout, no toolbox items or data grid, and a
 * QuickLabelFactory to build the labels.
 */
#region Imports

using System.ComponentModel.Composition;
using System.Windows.Media.Imaging;

using DYMO.Common;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.QuickLabel.Resources.LocalizationResources;

#endregion

namespace DYMO.Rhino.QuickLabel
{
	/// <summary>
	/// This label type definer creates new quick labels on continuous tape.
	/// </summary>
	[Export(typeof(ILabelType))]
	public class QuickLabelType : BaseLabelType<QuickLabelEditorState>
	{
		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public QuickLabelType()
		{
			MetadataName = "Quick";
			DisplayName = QuickLabelLoc.LabelType;
			LabelLayout = ELabelLayoutType.ContinuousPaperWithLabelOutlining;
			// This name matches the one in the view model's LabelEditorExport attribute and in the
			// state's base constructor.
			Editor = "QuickLabelEditor";
			FileExtension = ".QuickJob";
            ToolBoxItemList = DYMO.Common.ToolBoxItems.None;
			IsAutoLayout = true;
			TemplateType = ETemplateType.NewAndClipart;			
			LabelFactory = new QuickLabelFactory();
			SupportsDataGrid = false;
			
			EditorIcon = new BitmapImage(new System.Uri("pack://application:,,,/DYMO.Rhino.QuickLabel;component/Resources/Images/quick-label.png"));
			GroupType = ELabelTypeGroup.Common;
		}

		#endregion
	}
}
