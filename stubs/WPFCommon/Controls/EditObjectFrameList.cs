// Stand-in for the WPFCommon library: the list of edit frames of a label's objects (one frame per object).
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DYMO.DLS.Runtime;
using Label = DYMO.DLS.Runtime.Label;

namespace DYMO.WPFCommon.Controls
{
    public interface IObjectEditFrame<T>
    {
        T LabelObject { get; }

        bool IsSelected { get; set; }
    }

    public class EditObjectFrameList : ItemsControl
    {
        public static readonly DependencyProperty CurrentLabelProperty =
            DependencyProperty.Register(nameof(CurrentLabel), typeof(Label), typeof(EditObjectFrameList), new PropertyMetadata(null));

        public EditObjectFrameList()
        {
            ItemsSource = ObjectEditFramList;
        }

        public Label CurrentLabel
        {
            get { return (Label)GetValue(CurrentLabelProperty); }
            set { SetValue(CurrentLabelProperty, value); }
        }

        public ObservableCollection<IObjectEditFrame<LabelObject>> ObjectEditFramList { get; } = new ObservableCollection<IObjectEditFrame<LabelObject>>();
    }
}
