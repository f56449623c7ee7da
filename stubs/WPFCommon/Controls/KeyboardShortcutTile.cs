// Stand-in for the WPFCommon library: the small tile that shows a shortcut's keys over its control.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls
{
    public class KeyboardShortcutTile : Popup
    {
        private readonly TextBlock _text;

        public KeyboardShortcutTile()
        {
            Placement = PlacementMode.Relative;
            AllowsTransparency = true;
            StaysOpen = true;
            IsHitTestVisible = false;
            _text = new TextBlock { Foreground = Brushes.White, FontWeight = FontWeights.Bold, Margin = new Thickness(4, 1, 4, 1) };
            Child = new Border { Background = Brushes.DimGray, CornerRadius = new CornerRadius(2), Child = _text };
        }

        /// <summary>The shortcut's key sequence shown on the tile.</summary>
        public string ShortcutContent
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }
    }
}
