/*
 * The view model for the horizontal breaker editor. After initializing the model, it merges the
 * editor view's XAML resources into the application before base initialization. It offers pole
 * counts in half steps up to four and takes its breaker and label length limits from
 * HorizontalBreakerEditorState.
 */
namespace DYMO.Rhino.HorizontalBreaker.ViewModels
{
    using DYMO.Common;
    using DYMO.Rhino.Common;
    using DYMO.Rhino.Common.EditorBaseClasses;
    using DYMO.Rhino.Common.Enums;
    using DYMO.Rhino.Common.Events;
    using DYMO.Rhino.Common.Interfaces;
    using DYMO.Rhino.Common.MetadataHelpers;
    using DYMO.Rhino.Common.ViewModels;
    using DYMO.Rhino.HorizontalBreaker.Models;
    using DYMO.WPFCommon;
    using System;
    using System.Collections.Generic;
    using System.Windows;

    [LabelEditorExport("HorizontalBreakerEditor", ELabelLayoutType.Horizontal)]
    public class HorizontalBreakerEditorViewModel : BaseBreakerEditorViewModel<HorizontalBreakerEditorState, HorizontalBreakerEditorModel>, ILabelEditor, IEventedDisposable
    {
        public override void Initialize()
        {
            this.InitializeModel();

            // Load resources dictionary
            var res = new ResourceDictionary();
            res.Source = new System.Uri("/DYMO.Rhino.HorizontalBreaker;component/Views/HorizontalBreakerEditorView.xaml", System.UriKind.Relative);
            // Each call adds another merged dictionary; merging before base.Initialize means the
            // resources are already in place when base initialization runs.
            Application.Current.Resources.MergedDictionaries.Add(res);

            base.Initialize();
        }

        protected override void InitValidPoleSelectionValues()
        {
            base.ValidPoleSelectionList = new List<double>();
            // Steps of 0.5 are exact in binary, so the loop reaches 4 exactly and yields eight
            // values: 0.5, 1, ..., 4.
            for (var value = 0.5; value <= HorizontalBreakerEditorState.MAX_NUMBER_OF_POLES; value += 0.5)
            {
                base.ValidPoleSelectionList.Add(value);
            }
        }

        public override int MinNumberOfBreakers => HorizontalBreakerEditorState.MIN_NUMBER_OF_BREAKERS;

        public override int MaxNumberOfBreakers => HorizontalBreakerEditorState.MAX_NUMBER_OF_BREAKERS;

        public override double MinBreakerLength => HorizontalBreakerEditorState.MIN_BREAKER_WIDTH;

        public override double MaxBreakerLength => HorizontalBreakerEditorState.MAX_BREAKER_WIDTH;

        /// <summary>
        /// Scales the per-breaker width limits by BreakerNumberWithPoles: for 5, the limits are 5 ×
        /// 360 = 1800 and 5 × 7200 = 36000 twips.
        /// </summary>
        public override double MinLabelLength => HorizontalBreakerEditorState.MIN_BREAKER_WIDTH * this.BreakerNumberWithPoles;

        public override double MaxLabelLength => HorizontalBreakerEditorState.MAX_BREAKER_WIDTH * this.BreakerNumberWithPoles;
    }
}
