/*
 * Hosts the distribution-panel editor for continuous labels, pairing the panel state with its
 * model. Initialize merges the editor view's XAML resources into the application's merged
 * resources. It then relays the model's property changes as view-model notifications.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media.Imaging;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.Common;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.DistPanel.Models;
using DYMO.Rhino.DistributionPanel.Resources.LocalizationResources;

    
namespace DYMO.Rhino.DistributionPanel.ViewModels
{
    [LabelEditorExport("DistributionPanelEditor", ELabelLayoutType.Continuous)]
    public class DistPanelEditorViewModel : AutoLayoutEditorViewModel<DistPanelEditorState, DistPanelEditorModel>, ILabelEditor
    {
        #region Constuctor
        public DistPanelEditorViewModel()
            : base()
        {
        }
        public override void Initialize()
        {
            base.Initialize();
            base.InitializeModel();

            var resource = new ResourceDictionary();
            resource.Source = new Uri("/DYMO.Rhino.DistributionPanel;component/Views/DistPanelEditorView.xaml", UriKind.Relative);
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(resource);
            // A CurrentLabel change also raises PrintableArea, DataMapping and ImagePath. A
            // DataMapping change is re-raised as CurrentLabel, and CurrentDropType passes straight
            // through.
            this._model.PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs args)
            {
                if (args.PropertyName == "CurrentDropType")
                {
                    this.OnPropertyChanged("CurrentDropType");
                }
                else if (args.PropertyName == "CurrentLabel")
                {
                    this.OnPropertyChanged("PrintableArea");
                    this.OnPropertyChanged(nameof(DataMapping));
                    this.OnPropertyChanged(nameof(ImagePath));
                }
                else if (args.PropertyName == "DataMapping")
                {
                    this.OnPropertyChanged("CurrentLabel");
                }
            };
        }
        #endregion

        public BitmapImage ImagePath
        {
            get
            {
                // Reads through to the state, which builds a new image on every access.
                return this.EditorState.ImagePath;
            }
        }

    }
}
