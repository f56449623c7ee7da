/*
 * Cassette SelfLam editor, exported under "SelfLamEditor" for the die-only layout. It merges its
 * view's resource dictionary into application resources after base initialization. It hides the
 * sheet viewer and edit frame and converts to sheet on swap.
 */
namespace DYMO.Rhino.SelfLam.ViewModels
{
    using DYMO.Rhino.Common.MetadataHelpers;
    using DYMO.Rhino.Common.Enums;
    using DYMO.Rhino.Common.HelperClasses;
    using DYMO.Rhino.SelfLam;
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;

    [LabelEditorExport("SelfLamEditor", DYMO.Common.ELabelLayoutType.OnlyDie)]
    public class SelfLamEditorViewModel : SelfLam.ViewModels.BaseSelfLamViewModel<SelfLamEditorState, SelfLam.Models.SelfLamEditorModel>
    {
        public override void Initialize()
        {
            base.Initialize();
            ResourceDictionary rl = new ResourceDictionary();
            rl.Source = new Uri("/DYMO.Rhino.SelfLam;component/Views/SelfLamEditorView.xaml", UriKind.Relative);
            // Each Initialize call adds another merged dictionary.
            Application.Current.Resources.MergedDictionaries.Add(rl);
        }
        public override bool ShowSheetViewer
        {
            get
            {
                return false;
            }
        }

        public override bool ShowLabelEditFrame
        {
            get
            {
                return false;
            }
        }

        protected override EJobFileConversionType JobFileConversionParameters
        {
            get
            {
                return EJobFileConversionType.SwapToSheet;
            }
        }

        /// <summary>
        /// Swapping is allowed only when more than one consumable is linked with the current
        /// cassette.
        /// </summary>
        protected override bool CanSwap()
        {
            return this._model.ConsumableService
                .GetLinkedComsumableListWithCurrentCassette<DLS.Runtime.IConsumable>().Count > 1;
        }
    }
}
