/*
 * Gives view models a shortcut command collection, created on first access and then reused for the
 * life of the model.
 */
using DYMO.WPFCommon.KeyboardShortcuts;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Common.EditorBaseClasses;

public class BaseRhinoViewModel : BaseViewModel
{
    private ShortcutCommands _shortcutCommands;

    public ShortcutCommands ShortcutCommands => _shortcutCommands ??= new ShortcutCommands();
}
