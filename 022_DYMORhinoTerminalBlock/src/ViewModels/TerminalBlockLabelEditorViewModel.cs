/*
 * Exposes the terminal-block settings to the view by forwarding each property to the editor state
 * or model and raising change notices for every binding that depends on it. The group-size limits
 * and a placeholder list with one item per block are computed on each read. Initialize builds the
 * model, merges the view's resource dictionary into the application resources, and re-raises the
 * layout bindings whenever the model reports a new CurrentLabel.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DYMO.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.TerminalBlock.Models;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.MetadataHelpers;

#nullable disable

namespace DYMO.Rhino.TerminalBlock.ViewModels
{
    [LabelEditorExport("TerminalBlockEditor", ELabelLayoutType.TerminalBlock)]
    public class TerminalBlockLabelEditorViewModel : AutoLayoutEditorViewModel<TerminalBlockEditorState, TerminalBlockEditorModel>
    {
        #region Exposed properties

        public PaperOrientation PaperOrientation
        {
            get => EditorState.Orientation;
            set
            {
                EditorState.Orientation = value;
                OnPropertyChanged(nameof(PaperOrientation));
            }
        }

        public int NumberOfBlocks
        {
            get => EditorState.NumberOfBlocks;
            set
            {
                // Writing the count makes the state rescale GroupDistance, and both limits depend
                // on the count, so all three are raised alongside it.
                EditorState.NumberOfBlocks = value;
                OnPropertyChanged(nameof(NumberOfBlocks));
                OnPropertyChanged(nameof(MinGroupSize));
                OnPropertyChanged(nameof(MaxGroupSize));
                OnPropertyChanged(nameof(BlockGroupSize));
            }
        }

        public double BlockSize
        {
            get => EditorState.TerminalBlockSize;
            set
            {
                EditorState.TerminalBlockSize = value;
                OnPropertyChanged(nameof(BlockSize));
            }
        }

        public double BlockGroupSize
        {
            get=> EditorState.GroupDistance;
            set
            {
                EditorState.GroupDistance = value;
                OnPropertyChanged(nameof(BlockGroupSize));
            }
        }

        /// <summary>
        /// In DIPs: the per-block limit converted from twips, times the count. With 8 blocks, the
        /// minimum is eight times the 3.8 mm limit.
        /// </summary>
        public double MinGroupSize => LengthConverters.TwipsToDips(TerminalBlockEditorState.MIN_BLOCK_SIZE) * NumberOfBlocks;

        public double MaxGroupSize => LengthConverters.TwipsToDips(TerminalBlockEditorState.MAX_BLOCK_SIZE) * NumberOfBlocks;

        public bool SymmetricLabel
        {
            get => _model.SymmetricLabel;
            set
            {
                _model.SymmetricLabel = value;
                OnPropertyChanged(nameof(SymmetricLabel));
            }
        }

        public List<object> BlockList
        {
            // A new list is built on every read, holding one placeholder object per block so the
            // view can repeat one item per block; raising BlockList rebuilds it.
            get
            {
                var result = new List<object>();
                for (int i = 0; i < NumberOfBlocks; i++)
                {
                    result.Add(new object());
                }
                return result;
            }
        }

        #endregion

        public override void Initialize()
        {
            // Runs first so that _model exists before its PropertyChanged is subscribed below;
            // the editor state is subscribed after base.Initialize.
            InitializeModel();

            var dic = new ResourceDictionary
            {
                Source = new System.Uri("/DYMO.Rhino.TerminalBlock;component/Views/TerminalBlockLabelEditorView.xaml", System.UriKind.Relative)
            };
            Application.Current.Resources.MergedDictionaries.Add(dic);

            _model.PropertyChanged += (sender, args) =>
            {
                // The model raises CurrentLabel after every layout update, so this is where the
                // count, size, orientation and block-list bindings refresh after a state change.
                if (args.PropertyName == nameof(_model.CurrentLabel))
                {
                    OnPropertyChanged("PrintableArea");
                    OnPropertyChanged(nameof(_model.CurrentLabel));
                    OnPropertyChanged(nameof(NumberOfBlocks));
                    OnPropertyChanged(nameof(BlockSize));
                    OnPropertyChanged(nameof(BlockGroupSize));
                    OnPropertyChanged(nameof(PaperOrientation));
                    OnPropertyChanged(nameof(BlockList));
                }
            };

            base.Initialize();

            EditorState.PropertyChanged += EditorState_PropertyChanged;
        }

        protected override void OnDisposing()
        {
            if (EditorState != null)
            {
                EditorState.PropertyChanged -= EditorState_PropertyChanged;
            }
            base.OnDisposing();
        }

        private void EditorState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes that alter the group size, block size or printable area raise these
            // notices.
            if (e.PropertyName == nameof(TerminalBlockEditorState.NumberOfBlocks) || e.PropertyName == nameof(TerminalBlockEditorState.GroupDistance) || e.PropertyName == nameof(TerminalBlockEditorState.Orientation))
            {
                OnPropertyChanged(nameof(MinGroupSize));
                OnPropertyChanged(nameof(MaxGroupSize));
                OnPropertyChanged(nameof(BlockGroupSize));
                OnPropertyChanged(nameof(BlockSize));
                OnPropertyChanged("PrintableArea");
                OnPropertyChanged(nameof(BlockList));
            }
        }
    }
}
