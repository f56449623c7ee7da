/*
 * Drives the view side of the 110 block label editor. After base and model initialization it
 * merges the editor's XAML resources into the application and relays model property changes to its
 * own bindings. Block type is read from and written to the shared EditorState. Its setter raises
 * notifications for every property derived from it: angle, size, image count, label and both
 * preview images. For Voice blocks the ruler chip setters mirror the first chip against the label
 * length or height.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino._110Block.Models;
using DYMO.Rhino._110Block.Resources.LocalizationResources;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.MetadataHelpers;
using DYMO.WPFCommon;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace DYMO.Rhino._110Block.ViewModels
{
    [LabelEditorExport("110BlockEditor", ELabelLayoutType.AutoLayout)]
    public class _110BlockEditorViewModel : AutoLayoutEditorViewModel<_110BlockEditorState, _110BlockEditorModel>
    {
        /// <summary>
        /// Pack URIs for the preview images; ImagePathUp and ImagePathDown pick among them by block
        /// type.
        /// </summary>
        public const string imageC4Up = "pack://application:,,,/DYMO.Rhino.110Block;component/Resources/Images/110_C4-4_VOICE_UP.png";
        public const string imageC4Down = "pack://application:,,,/DYMO.Rhino.110Block;component/Resources/Images/110_C4-4_VOICE_DOWN.png";
        public const string imageC5Up = "pack://application:,,,/DYMO.Rhino.110Block;component/Resources/Images/110_C5-5_VOICE_UP.png";
        public const string imageC5Down = "pack://application:,,,/DYMO.Rhino.110Block;component/Resources/Images/110_C5-5_VOICE_DOWN.png";

        public const string imageC4DataUp = "pack://application:,,,/DYMO.Rhino.110Block;component/Resources/Images/110_C4-4_DATA_UP.png";
        public const string imageC4DataDown = "pack://application:,,,/DYMO.Rhino.110Block;component/Resources/Images/110_C4-4_DATA_DOWN.png";

        /// <summary>
        /// The handler below dereferences _model, so it has to be attached after both
        /// initialization calls.
        /// </summary>
        public override void Initialize()
        {
            //initialize the vm services and events
            base.Initialize();

            //initialize the editor model and hook up all the events
            base.InitializeModel();

            //initialize the editor dictionary resource for this label type
            ResourceDictionary editorDictionary = new ResourceDictionary();
            editorDictionary.Source = new Uri("/DYMO.Rhino.110Block;component/Views/110BlockEditorView.xaml", UriKind.Relative);
            // Merging into Application.Current makes the view's resources resolvable anywhere in
            // the application, not just in this editor.
            Application.Current.Resources.MergedDictionaries.Add(editorDictionary);

            // Fans model notifications out to view-model bindings. A CurrentLabel change refreshes
            // the printable area, mapping, block type and angle. A DataMapping change is re-raised
            // as CurrentLabel, which the view model does not forward back to itself, so there is
            // no loop. CurrentDropType passes straight through, and any other property name is
            // ignored.
            _model.PropertyChanged += (sender, args) =>
            {
                switch (args.PropertyName)
                {
                    case "CurrentLabel":
                        OnPropertyChanged("PrintableArea");
                        OnPropertyChanged("DataMapping");
                        OnPropertyChanged("BlockType");
                        OnPropertyChanged("angleValue");
                        break;
                    case "DataMapping":
                        OnPropertyChanged("CurrentLabel");
                        break;
                    case "CurrentDropType":
                        OnPropertyChanged("CurrentDropType");
                        break;
                }
            };

        }


        public EBlockType BlockType
        {
            get { return EditorState.BlockType; }
            // Every property whose getter depends on block type is notified here, so bindings
            // re-read angle, size, image count, label and both images after the state changes.
            set
            {
                EditorState.BlockType = value;
                OnPropertyChanged("BlockType");
                OnPropertyChanged("angleValue");
                OnPropertyChanged("BlockSize");
                OnPropertyChanged("ImageCount");
                OnPropertyChanged("CurrentLabel");
                OnPropertyChanged("ImagePathUp");
                OnPropertyChanged("ImagePathDown");
            }
        }

        public double angleValue
        {
            get
            {
                // Read-only; it is refreshed through the BlockType setter and the model's
                // CurrentLabel relay.
                return EditorState.angleValue;
            }
        }

        public BitmapImage ImagePathUp
        {
            get
            {
                // A new BitmapImage is built on each read. UriSource must be set between BeginInit
                // and EndInit, or the image is not loaded from it.
                BitmapImage imageSource = new BitmapImage();
                imageSource.BeginInit();
                switch (BlockType)
                {
                    case EBlockType.Data:
                        imageSource.UriSource = new Uri(imageC4DataUp);
                        break;
                    case EBlockType.Voice45:
                        imageSource.UriSource = new Uri(imageC5Up);
                        break;
                    // Voice and any other unlisted block type fall back to the 4-pair voice image;
                    // only Data and Voice45 have their own.
                    default:
                        imageSource.UriSource = new Uri(imageC4Up);
                        break;
                }
                imageSource.EndInit();

                return imageSource;
            }
        }

        public BitmapImage ImagePathDown
        {
            get
            {
                BitmapImage imageSource = new BitmapImage();
                imageSource.BeginInit();
                switch (BlockType)
                {
                    case EBlockType.Data:
                        imageSource.UriSource = new Uri(imageC4DataDown);
                        break;
                    case EBlockType.Voice45:
                        imageSource.UriSource = new Uri(imageC5Down);
                        break;
                    default:
                        imageSource.UriSource = new Uri(imageC4Down);
                        break;
                }

                imageSource.EndInit();

                return imageSource;
            }
        }

        public double BlockSize
        {
            get
            {
                return EditorState.BlockSize;
            }
        }

        public double ImageCount
        {
            get
            {
                return EditorState.NumberOfBlocks/2;
            }
        }

        /// <summary>
        /// Passes through the model's list, which is built once on first access and then reused.
        /// </summary>
        public List<BlockTypeWrapper> BlockTypes { get { return _model.BlockTypes; } }

        /// <summary>
        /// Gets and sets the vertical ruler chips collection
        /// </summary>
        public override ICollection<double> VRulerChipCollection
        {
            get
            {
                return _vRulerChipCollection;
            }
            set
            {
                // For Voice blocks only the first chip is kept, mirrored against the label height.
                // With a height of 2.0 and a first chip at 0.5, the stored chip is 1.5. Any
                // further chips are dropped.
                if (BlockType == EBlockType.Voice)
                {
                    if (value != null && value.Count > 0)
                    {
                        ObservableCollection<double> vArray = new ObservableCollection<double>();
                        double height = GetLabelHeight(MeasureUnit);
                        vArray.Add(height - value.ToArray()[0]);
                        _vRulerChipCollection = vArray;
                    }
                    else
                    {
                        // A null or empty value is stored as given, since there is no first chip
                        // to mirror.
                        _vRulerChipCollection = value;
                    }
                }
                else
                {
                    _vRulerChipCollection = value;
                }
                // Raised on every set, whatever the block type.
                OnPropertyChanged("VRulerChipCollection");
            }
        }

        /// <summary>
        /// Gets and sets the horizontal ruler chips collection
        /// </summary>
        public override ICollection<double> HRulerChipCollection
        {
            get
            {
                return _hRulerChipCollection;
            }
            set
            {
                // Same mirroring as the vertical chips, but against the label length. With a
                // length of 4.0 and a first chip at 1.0, the stored chip is 3.0.
                if (BlockType == EBlockType.Voice)
                {
                    if (value != null && value.Count > 0)
                    {
                        ObservableCollection<double> hArray = new ObservableCollection<double>();
                        double length = GetLabelLength(MeasureUnit);
                        hArray.Add(length - value.ToArray()[0]);
                        _hRulerChipCollection = hArray;
                    }
                    else
                    {
                        _hRulerChipCollection = value;
                    }
                }
                else
                {
                    _hRulerChipCollection = value;
                }
                OnPropertyChanged("HRulerChipCollection");
            }
        }

        /// <summary>
        /// Uses the model's block length, which is the block length converted to twips plus the
        /// left and right printer margins. The inch result is then divided by 10.0, while the
        /// metric result is not.
        /// </summary>
        private double GetLabelLength(MeasureUnits mUnit)
        {
            if (mUnit == MeasureUnits.Inches)
            {
                return LengthConverters.FromTWIPS(_model.GetBlockLength(), MeasureUnits.Inches) / 10.0;
            }
            else
            {
                return LengthConverters.FromTWIPS(_model.GetBlockLength(), MeasureUnits.Metric);
            }
        }
        private double GetLabelHeight(MeasureUnits mUnit)
        {
            if (mUnit == MeasureUnits.Inches)
            {
                // The height is PrintableArea.Bottom plus PrintableArea.Y, converted from DIPs to
                // twips and then to the unit. As with the length, only the inch branch is divided
                // by 10.0.
                return LengthConverters.FromTWIPS(LengthConverters.DipsToTwips(PrintableArea.Bottom + PrintableArea.Y), MeasureUnits.Inches) / 10.0;
            }
            else
            {
                return LengthConverters.FromTWIPS(LengthConverters.DipsToTwips(PrintableArea.Bottom + PrintableArea.Y), MeasureUnits.Metric);
            }
        }


    }
}
