// Stand-in for the WPFCommon library: a keyboard shortcut (key sequence shown on a tile over its control)
// and the commands view models offer to shortcuts.
using System;
using System.Windows;
using System.Windows.Input;
using DYMO.Common;

namespace DYMO.WPFCommon.KeyboardShortcuts
{
    public interface IKeyboardShortcut
    {
        /// <summary>The key sequence, in capitals (e.g. "F", "P1").</summary>
        string Content { get; }

        FrameworkElement Control { get; }

        /// <summary>Run with the shortcut as parameter when its sequence is typed.</summary>
        ICommand Command { get; }

        bool HideTilesAfterCommand { get; }

        /// <summary>While this shortcut's tile shows, only tiles inside the element named LimitTilesToChildrenOf stay.</summary>
        bool ShowOnlyMyTiles { get; }

        string LimitTilesToChildrenOf { get; }

        string LimitTilesToChildrenOfAnother { get; }

        /// <summary>When this is disposed the shortcut is unregistered (with the others of the same owner).</summary>
        IEventedDisposable UnRegisterOnDispose { get; }

        IKeyboardShortcut Clone();
    }

    /// <summary>The shortcut set on a control (see KeyboardShortcutsProperties.Info).</summary>
    public class ShortcutInfo : IKeyboardShortcut, IEquatable<IKeyboardShortcut>
    {
        public string Content { get; set; }
        public FrameworkElement Control { get; set; }
        public ICommand Command { get; set; }
        public bool HideTilesAfterCommand { get; set; } = true;
        public bool ShowOnlyMyTiles { get; set; }
        public string LimitTilesToChildrenOf { get; set; }
        public string LimitTilesToChildrenOfAnother { get; set; }
        public IEventedDisposable UnRegisterOnDispose { get; set; }

        public IKeyboardShortcut Clone()
        {
            return (ShortcutInfo)MemberwiseClone();
        }

        /// <summary>Same key sequence on the same control.</summary>
        public bool Equals(IKeyboardShortcut other)
        {
            return other != null && Content == other.Content && ReferenceEquals(Control, other.Control);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IKeyboardShortcut);
        }

        public override int GetHashCode()
        {
            return (Content ?? string.Empty).GetHashCode();
        }
    }

    /// <summary>Holder of the shortcut commands a view binds to; the views fill it through bindings.</summary>
    public class ShortcutCommands
    {
    }
}
