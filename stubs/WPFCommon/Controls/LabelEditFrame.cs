// Stand-in for the WPFCommon library: the label editing frame (the control the label is edited in),
// and the mediator through which services reach it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DYMO.DLS.Runtime;
using Label = DYMO.DLS.Runtime.Label;
using DYMO.WPFCommon.Controls.FormattingBarControls;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.WPFCommon.Controls
{
    public class LabelEditFrame : ContentControl
    {
        public static readonly DependencyProperty CurrentLabelsProperty =
            DependencyProperty.Register(nameof(CurrentLabels), typeof(IEnumerable<Label>), typeof(LabelEditFrame), new PropertyMetadata(null));

        public static readonly DependencyProperty CurrentDataMaplistProperty =
            DependencyProperty.Register(nameof(CurrentDataMaplist), typeof(DataMappingListCollection), typeof(LabelEditFrame),
                new PropertyMetadata(null, (d, e) => ((LabelEditFrame)d).CheckWartermarkByMapping()));

        public static readonly DependencyProperty ShowWatermarkProperty =
            DependencyProperty.Register(nameof(ShowWatermark), typeof(bool), typeof(LabelEditFrame), new PropertyMetadata(true));

        public LabelEditFrame()
        {
            Loaded += (s, e) => LabelEditFrameMediator.Instance.LabelEditFrame = this;
            Unloaded += (s, e) =>
            {
                if (LabelEditFrameMediator.Instance.LabelEditFrame == this)
                {
                    LabelEditFrameMediator.Instance.LabelEditFrame = null;
                }
            };
        }

        /// <summary>The labels shown (several for multi-label editors).</summary>
        public IEnumerable<Label> CurrentLabels
        {
            get { return (IEnumerable<Label>)GetValue(CurrentLabelsProperty); }
            set { SetValue(CurrentLabelsProperty, value); }
        }

        public DataMappingListCollection CurrentDataMaplist
        {
            get { return (DataMappingListCollection)GetValue(CurrentDataMaplistProperty); }
            set { SetValue(CurrentDataMaplistProperty, value); }
        }

        /// <summary>True while no label object is mapped to anything: the frame shows its hint.</summary>
        public bool ShowWatermark
        {
            get { return (bool)GetValue(ShowWatermarkProperty); }
            private set { SetValue(ShowWatermarkProperty, value); }
        }

        /// <summary>Bounds (DIPs, label coordinates) of the objects being moved or resized; Empty when none.</summary>
        public Rect manipulatebounds { get; set; } = Rect.Empty;

        public void CheckWartermarkByMapping()
        {
            var mappings = CurrentDataMaplist;
            ShowWatermark = mappings == null || !mappings.Any(m => m.Items.Count > 0);
        }
    }

    public class LabelEditFrameMediator
    {
        private static readonly LabelEditFrameMediator _instance = new LabelEditFrameMediator();

        private LabelEditFrameMediator()
        {
            DefaultTextFormattingModel = new TextFormattingModel();
            DefaultTextFormattingModel.SetFontInfo(default(TextFitMode), new FontInfo());
        }

        public static LabelEditFrameMediator Instance
        {
            get { return _instance; }
        }

        public LabelEditFrame LabelEditFrame { get; set; }

        /// <summary>Formatting new text objects take.</summary>
        public TextFormattingModel DefaultTextFormattingModel { get; set; }

        /// <summary>Set when a label is (re)set, so pinned formatting bars open again with it.</summary>
        public bool OpenPinnedBarsOnSet { get; set; }

        /// <summary>Name of the label object that should have the editing focus.</summary>
        public string FocusedObjectName { get; private set; }

        public void SetObjectFocus(string objectName)
        {
            FocusedObjectName = objectName;
            LabelEditFrame?.Focus();
        }

        /// <summary>Closes every open popup (menus, overflows, bars) placed on the editing frame.</summary>
        public void CloseAllOverflows()
        {
            foreach (var popup in FramePopups())
            {
                popup.IsOpen = false;
            }
        }

        /// <summary>Closes the formatting bar popups on the frame; pinned ones (StaysOpen) only when closePinned.</summary>
        public void CloseFormattingBarWindow(bool closePinned)
        {
            foreach (var popup in FramePopups().Where(p => p.Child is FrameworkElement child && child.DataContext is TextFormattingModel))
            {
                if (closePinned || !popup.StaysOpen)
                {
                    popup.IsOpen = false;
                }
            }
        }

        private IEnumerable<Popup> FramePopups()
        {
            var frame = LabelEditFrame;
            if (frame == null)
            {
                yield break;
            }
            foreach (PresentationSource source in PresentationSource.CurrentSources.OfType<PresentationSource>().ToList())
            {
                if (source.RootVisual is FrameworkElement root && root.Parent is Popup popup && popup.IsOpen
                    && popup.PlacementTarget != null && IsInside(popup.PlacementTarget, frame))
                {
                    yield return popup;
                }
            }
        }

        private static bool IsInside(DependencyObject element, DependencyObject ancestor)
        {
            for (var current = element; current != null; current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current))
            {
                if (current == ancestor)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
