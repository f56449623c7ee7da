// Stand-in for the WPFCommon library: small control-side types named by the program's code.
using System.Windows;
using System.Windows.Controls;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>Kinds of object the label editor's toolbox creates.</summary>
    public enum ToolboxItemType
    {
        Text,
        TextualObject
    }

    /// <summary>Unit the label editor's rulers count in.</summary>
    public enum Unit
    {
        Inch,
        Metric
    }

    /// <summary>Which preview picture a cassette shows.</summary>
    public enum LabelPreviewType
    {
        None,
        Cassette,
        TerminalBlockTop,
        TerminalBlockSide,
        WireMarker,
        Hst,
        Point4
    }

    /// <summary>Why a data selection can't be printed as asked.</summary>
    public enum InCompatibleDataSelectionType
    {
        UnknownOption,
        SelectMaxCopies,
        SelectMaxLabels
    }

    /// <summary>Holds the zoomable label canvas; ZoomTarget names the element inside it that is zoomed.</summary>
    public class CanvasNavigationBar : ContentControl
    {
        public static readonly DependencyProperty ZoomTargetProperty =
            DependencyProperty.Register(nameof(ZoomTarget), typeof(string), typeof(CanvasNavigationBar), new PropertyMetadata(null));

        public string ZoomTarget
        {
            get { return (string)GetValue(ZoomTargetProperty); }
            set { SetValue(ZoomTargetProperty, value); }
        }
    }
}

namespace DYMO.WPFCommon.RoutedEvents
{
    using DYMO.WPFCommon.Controls;

    /// <summary>Raised by a data-selection control when the chosen data does not fit; names the element and says why.</summary>
    public class InCompatibleDataSelectionEventArgs : RoutedEventArgs
    {
        public InCompatibleDataSelectionEventArgs(RoutedEvent routedEvent, object source, InCompatibleDataSelectionType type, string message, string elementName)
            : base(routedEvent, source)
        {
            Type = type;
            Message = message;
            ElementName = elementName;
        }

        public InCompatibleDataSelectionType Type { get; }

        public string Message { get; }

        /// <summary>Name of the element the message belongs to (help balloons are hidden per name).</summary>
        public string ElementName { get; }
    }
}
