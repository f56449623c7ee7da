/*
 * Supplies the vertical breaker editor's view model, exported for the CustomCustom2_A layout. It
 * merges the editor view's XAML resources into the application before base initialization runs. It
 * places the all-breaker popup vertically to the left, and offers pole choices of one to
 * MAX_NUMBER_OF_POLES. Its breaker and label length limits come from the state constants. The
 * label limits scale with BreakerNumberWithPoles.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Rhino.VerticalBreaker.Models;
using DYMO.WPFCommon.HelperClasses;
using DYMO.Common;

namespace DYMO.Rhino.VerticalBreaker.ViewModels
{
    [LabelEditorExport("VerticalBreakerEditor", ELabelLayoutType.CustomCustom2_A)]
    public class VerticalBreakerEditorViewModel : BaseBreakerEditorViewModel<VerticalBreakerEditorState, VerticalBreakerEditorModel>, ILabelEditor
    {
        public override void Initialize()
        {
            // The model is set up first. The view's resource dictionary is then merged into the
            // application resources, and only after that does base initialization run.
            InitializeModel();

            ResourceDictionary templateResourceDictionary = new ResourceDictionary();
            templateResourceDictionary.Source = new Uri("/DYMO.Rhino.VerticalBreaker;component/Views/VerticalBreakerEditorView.xaml", UriKind.Relative);
            Application.Current.Resources.MergedDictionaries.Add(templateResourceDictionary);

            base.Initialize();
        }

        public override Orientation AllBreakerPopupOrientation
        {
            get { return Orientation.Vertical; }
        }

        public override PlacementMode PopupPlacement
        {
            get { return PlacementMode.Left; }
        }

        protected override void InitValidPoleSelectionValues()
        {
            // This fills in the values 1, 2 and 3, stored as doubles for the selector.
            ValidPoleSelectionList = new List<double>();

            for (double i = 1; i <= VerticalBreakerEditorState.MAX_NUMBER_OF_POLES; i++)
                ValidPoleSelectionList.Add(i);
        }

        #region Properties

        public override int MinNumberOfBreakers
        {
            get { return VerticalBreakerEditorState.MIN_NUMBER_OF_BREAKERS; }
        }

        public override int MaxNumberOfBreakers
        {
            get { return VerticalBreakerEditorState.MAX_NUMBER_OF_BREAKERS; }
        }

        public override double MinBreakerLength
        {
            get { return VerticalBreakerEditorState.MIN_BREAKER_HEIGHT; }
        }

        public override double MaxBreakerLength
        {
            get { return VerticalBreakerEditorState.MAX_BREAKER_HEIGHT; }
        }

        public override double MinLabelLength
        {
            // The bounds stay in TWIPS. For example, with 7 poles the minimum is 360 * 7 = 2520
            // and the maximum is 7200 * 7 = 50400.
            get { return VerticalBreakerEditorState.MIN_BREAKER_HEIGHT * BreakerNumberWithPoles; }
        }

        public override double MaxLabelLength
        {
            get { return VerticalBreakerEditorState.MAX_BREAKER_HEIGHT * BreakerNumberWithPoles; }
        }
        #endregion
    }
}
