using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.AttachedProperties;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.KeyboardShortcuts;

namespace DYMO.Rhino.Services
{
    /// <summary>
    /// IKeyboardShortcutService implementation
    /// </summary>
    [DYMOServiceExport(typeof(IKeyboardShortcutService))]
    public class KeyboardShortcutService : IKeyboardShortcutService
    {
        #region Members

        private bool _tileState;
        private Window _window;

        #endregion

        #region Fields

        private readonly Dictionary<string, IKeyboardShortcut> _shortcuts = new Dictionary<string, IKeyboardShortcut>();
        private readonly Regex _numpadRegex = new Regex("NUMPAD[0-9]");
        private readonly Regex _digitRegex = new Regex("D[0-9]");
        private Dictionary<IEventedDisposable, List<IKeyboardShortcut>> _disposableList;

        /// <summary>
        /// List of tiles visible for us to remove when we need to. 
        /// </summary>
        private readonly List<KeyboardShortcutTile> _tiles = new List<KeyboardShortcutTile>();

        #endregion

        #region private properties


        /// <summary>
        /// The ToggleState property lets you switch the tiles from being visible
        /// to being hidden.
        /// </summary>
        private bool TileVisibilityState
        {
            get => _tileState;
            set
            {
                if (value != _tileState)
                {
                    _tileState = value;
                    if (_tileState == true)
                    {
                        StartListening();
                    }
                    else
                    {
                        StopListening();
                    }
                }
            }
        }

        private void StartListening()
        {

            Window.PreviewKeyDown += MainWindow_PreviewKeyDown;
            Window.PreviewMouseDown += MainWindow_PreviewMouseDown;
            Window.Deactivated += MainWindow_Deactivated;

            ShowTiles();
            KeyCache = string.Empty;
            CurrentShortcut = null;
        }

        private void StopListening()
        {

            Window.PreviewKeyDown -= MainWindow_PreviewKeyDown;
            Window.PreviewMouseDown -= MainWindow_PreviewMouseDown;
            Window.Deactivated -= MainWindow_Deactivated;

            HideTiles();
            CurrentShortcut = null;
        }

        public void ToggleState(Window window)
        {
            if (TileVisibilityState)
            {
                TileVisibilityState = false;
                Window = window;
            }
            else
            {
                Window = window;
                TileVisibilityState = true;
            }
        }

        private Window Window
        {
            get => _window ?? (_window = Application.Current.Windows.Cast<Window>().FirstOrDefault(p => p.IsActive));
            set => _window = value;
        }
        #endregion

        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            TileVisibilityState = false;
        }

        #region KeyHandler Methods

        private string KeyCache { get; set; }

        /// <summary>
        /// When a key is pressed, we add it to our KeyCache, and check to see if 
        /// this cached key combination appears in our shortcuts dictionary. It is
        /// possible to receive key press events from keys that don't make up our
        /// shortcuts as we don't want to block any key presses not related to our
        /// shortcuts. If the potential shortcut is still valid i.e. the beginning
        /// of a registered keyboard shortcut, we do not perform any other checks,
        /// and assume there is a progressing keyboard shortcut taking place.
        /// </summary>
        /// <param name="sender"> the Window's class</param>
        /// <param name="e">The key that has been pressed</param>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                return;
            if (CancelKey(e) == true)
                return;
            var isValidPotential = true;
            KeyCache += StripNumPrefix(e.Key.ToString().ToUpper()); // strip the NUMPAD and D prefixes so digit keys match the shortcut strings

            foreach (var s in Shortcuts.Keys)
            {
                if (KeyCache.Equals(s))
                {
                    // Potential shortcut is definitely a Shortcut, do we realise it!
                    CurrentShortcut = Shortcuts[s].Clone();
                    ShowTiles();
                    ExecuteShortcut();
                    e.Handled = true;
                    KeyCache = "";
                    isValidPotential = false;
                    break;
                }
                // Potential shortcut might be a Shortcut, wait for more key presses before giving up hope!
                if (s.StartsWith(KeyCache))
                {
                    isValidPotential = false;
                }
            }
            if (isValidPotential) // Means that key is not a shortcut or potential
                TileVisibilityState = false;
        }

        private IKeyboardShortcut CurrentShortcut { get; set; }

        private void MainWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = false;
            ToggleState(Window);
        }

        /// <summary>
        /// Escape and Tab cancel the current shortcut sequence.
        /// </summary>
        /// <param name="e">The keyboard event arg</param>
        /// <returns>true if the key is a key that can be used to cancel a shortcut</returns>
        private bool CancelKey(KeyEventArgs e)
        {
            var result = false;
            if (e.Key == Key.Escape || e.Key == Key.Tab)
            {
                result = true;
                e.Handled = false;
                ToggleState(Window);
            }

            return result;
        }

        private void ExecuteShortcut()
        {
            var info = CurrentShortcut;
            if (info.HideTilesAfterCommand == true)
            {
                TileVisibilityState = false;
            }

            if (info.Command != null && info.Control.IsEnabled)
            {
                info.Command.Execute(info);
            }

            if (TileVisibilityState == true && info.HideTilesAfterCommand == true)
            {
                TileVisibilityState = false;
            }
        }
        #endregion

        #region Public interface

        /// <summary>
        /// Register a keyboard shortcut on this interface.
        /// </summary>
        public void RegisterShortcut(IKeyboardShortcut shortcut)
        {
            if (Shortcuts.TryGetValue(shortcut.Content, out var cachedShortcut))
            {
                var existingShortcut = cachedShortcut as IEquatable<IKeyboardShortcut>;
                // special case to handle underlying ListViewItem containers outliving their overlapping shortcut ticket
                if (IsDisconnectedListViewItem(existingShortcut))
                {
                    UnRegisterShortcut(existingShortcut as IKeyboardShortcut);
                    AddShortcut(shortcut);
                }
                else if (!existingShortcut.Equals(shortcut))
                {
                    throw new ArgumentException($"Cannot have duplicate keyboard shortcut strings active: {shortcut.Content}");
                }
                else
                {
                    UnRegisterShortcut(existingShortcut as IKeyboardShortcut);
                    AddShortcut(shortcut);
                }
            }
            else
            {
                AddShortcut(shortcut);
            }
            if (TileVisibilityState == true)
            {
                ShowTiles();
            }
        }

        /// <summary>
        /// Remove a keyboard shortcut from this interface.
        /// </summary>
        /// <param name="shortcut"></param>
        public void UnRegisterShortcut(IKeyboardShortcut shortcut)
        {
            if (shortcut.Content != null && Shortcuts.Remove(shortcut.Content))
            {
                RemoveControlEvents(shortcut);

                if (TileVisibilityState == true)
                {
                    HideTile(shortcut);
                }
            }
        }
        #endregion

        #region Internal processing methods
        /// <summary>
        /// Add a shortcut to the internal state
        /// </summary>
        /// <param name="cut"></param>
        private void AddShortcut(IKeyboardShortcut cut)
        {
            Shortcuts[cut.Content] = cut;
            cut.Control.Unloaded += Control_Unloaded;
            cut.Control.IsVisibleChanged += Control_IsVisibleChanged;
            cut.Control.IsEnabledChanged += Control_IsEnabledChanged;

            var disposable = cut.UnRegisterOnDispose;
            if (disposable == null)
            {
                return;
            }

            if (DisposableList.TryGetValue(disposable, out var shortcuts))
            {
                shortcuts.Add(cut);
            }
            else
            {
                DisposableList.Add(disposable, new List<IKeyboardShortcut> { cut });

                disposable.Disposing += UnRegisterOnDispose_Disposing;
            }
        }

        /// <summary>
        /// Remove a shortcut from the list of shortcuts and unregister all events by checking our FrameworkElement.
        /// </summary>
        /// <param name="cut"></param>
        private void RemoveControlEvents(IKeyboardShortcut cut)
        {
            cut.Control.Unloaded -= Control_Unloaded;
            cut.Control.IsVisibleChanged -= Control_IsVisibleChanged;
            cut.Control.IsEnabledChanged -= Control_IsEnabledChanged;

            if (cut.UnRegisterOnDispose != null
                && DisposableList.TryGetValue(cut.UnRegisterOnDispose, out var group)
                && group.Remove(cut) && group.Count == 0)
            {
                DisposableList.Remove(cut.UnRegisterOnDispose);
                cut.UnRegisterOnDispose.Disposing -= UnRegisterOnDispose_Disposing;
            }
        }

        /// <summary>
        /// Figure out the culprit shortcut, un-register its entire group from membership and unload the disposable
        /// </summary>
        /// <param name="sender">A IEventedDisposable interface containing a key of collection strings.</param>
        /// <param name="e"></param>
        private void UnRegisterOnDispose_Disposing(object sender, EventArgs e)
        {
            var disposable = sender as IEventedDisposable;

            var shortcuts = DisposableList[disposable];

            KeyboardShortcutsProperties.GetInfo(sender as FrameworkElement);

            foreach (var cut in shortcuts.ToArray())
            {
                UnRegisterShortcut(cut);
            }
            DisposableList.Remove(disposable);

            disposable.Disposing -= UnRegisterOnDispose_Disposing;
        }

        /// <summary>
        /// Disposable objects fall into a group rather than each shortcut registered; therefore all verbiage is addressed by the collection here.
        /// </summary>
        private Dictionary<IEventedDisposable, List<IKeyboardShortcut>> DisposableList =>
            _disposableList ?? (_disposableList = new Dictionary<IEventedDisposable, List<IKeyboardShortcut>>());

        private Dictionary<string, IKeyboardShortcut> Shortcuts => _shortcuts;

        private void Control_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == null)
                return;
            var cut = KeyboardShortcutsProperties.GetInfo(sender as FrameworkElement);
            if (cut == null)
                return;

            if (cut.Control.IsEnabled == true)
            {
                if (!cut.Control.IsVisible)
                {
                    return;
                }
            }
            else
            {
                UnRegisterShortcut(cut);
            }
        }

        /// <summary>
        /// When control visiblity changed, we need to unregister any shortcuts if their control is in a
        /// non visible state. 
        /// </summary>
        private void Control_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == null)
                return;
            var cut = KeyboardShortcutsProperties.GetInfo(sender as FrameworkElement);
            if (cut == null)
                return;
            if (!cut.Control.IsVisible)
            {
                UnRegisterShortcut(cut);
            }
        }

        /// <summary>
        /// We automatically unregister any shortcuts that are built into a
        /// user control unloaded event.
        /// </summary>
        private void Control_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender == null)
                return;

            var shortcutInfo = Shortcuts.Values.First(c => c.Control.Equals(sender));
            if (shortcutInfo != null)
            {
                UnRegisterShortcut(shortcutInfo);
            }
        }

        /// <summary>
        /// Show tiles on all visible and enabled shortcuts. Make sure we hide existing tiles 
        /// before doing this incase our list is out of step.
        /// </summary>
        private void ShowTiles()
        {
            HideTiles();
            var activeShortcuts = FindRestrictedShortcuts();

            foreach (var infoToShow in activeShortcuts)
            {
                ShowTile(infoToShow);
            }

            RestrictTiles();
        }

        private void RestrictTiles()
        {
            // restrict any tiles based on the focused shortcut
            // tiles may be superceeded by the restriction criteria     
            foreach (var visibleTile in _tiles.ToArray())
            {
                if (Shortcuts.TryGetValue(visibleTile.ShortcutContent, out var tileShortcut)
                    && tileShortcut.ShowOnlyMyTiles)
                {
                    foreach (var currentTile in _tiles.ToArray())
                    {
                        var searchedTile = Shortcuts[currentTile.ShortcutContent];
                        // restrict no matter what tiles are being displayed currently
                        if ((VisualTreeHelpers.FindVisualParent(searchedTile.Control, tileShortcut.LimitTilesToChildrenOf) == null))
                        {
                            HideTile(searchedTile);
                        }
                    }
                }
            }
        }

        private List<IKeyboardShortcut> FindRestrictedShortcuts()
        {
            var restrictedShortcuts = new List<IKeyboardShortcut>();

            var containsLimitTilesToChildren = false;

            // pull all shortcuts that are restricting tiles
            // if the current shortcut is parented by a tile resticted control
            foreach (var current in Shortcuts.Values)
            {
                var whiteList = new List<string>();

                whiteList.Add(current.LimitTilesToChildrenOf);
                whiteList.Add(current.LimitTilesToChildrenOfAnother);

                foreach (var whiteListed in whiteList)
                {
                    if (!string.IsNullOrEmpty(whiteListed))
                    {
                        foreach (var searched in Shortcuts.Values)
                        {
                            if (!searched.Equals(current) && VisualTreeHelpers.FindVisualParent(searched.Control, whiteListed) != null)
                            {
                                if (!restrictedShortcuts.Contains(searched)) restrictedShortcuts.Add(searched);
                                if (!restrictedShortcuts.Contains(current)) restrictedShortcuts.Add(current);
                                if (whiteListed == current.LimitTilesToChildrenOf)
                                {
                                    containsLimitTilesToChildren = true;
                                }

                            }
                        }
                    }
                }
            }
            if (restrictedShortcuts.Count == 0 || containsLimitTilesToChildren == false)
                restrictedShortcuts = new List<IKeyboardShortcut>(Shortcuts.Values);

            return restrictedShortcuts;
        }

        private void ShowTile(IKeyboardShortcut shortcut)
        {
            var controlIsNotNull = shortcut.Control != null;
            var controlIsEnabled = shortcut.Control.IsEnabled;

            if (!controlIsNotNull || !controlIsEnabled)
            {
                return;
            }

            var tile = new KeyboardShortcutTile
            {
                PlacementTarget = shortcut.Control,
                ShortcutContent = shortcut.Content
            };


            // this addresses an issue when the left frame list and the flag tab are open at the same time.
            const string contextName = "EditObjectFrameList";
            const string flagDataContext = "FlagEditorViewModel";
            if ((shortcut.Control.GetType().Name == contextName)
                && shortcut.UnRegisterOnDispose.GetType().Name == flagDataContext)
            {
                tile.HorizontalOffset -= LabelEditFrameMediator.Instance.LabelEditFrame.Margin.Left;
            }

            // display content so long as the content for the key is not empty.
            if (!string.IsNullOrEmpty(shortcut.Content.Trim()))
            {
                tile.IsOpen = true;
            }
            else
            {
                tile.IsOpen = false;
            }
            _tiles.Add(tile);
        }

        private void HideTiles()
        {
            var tiles = _tiles.ToArray();
            foreach (var tile in tiles)
            {
                HideTile(tile);
            }
        }

        private void HideTile(KeyboardShortcutTile tile)
        {
            tile.IsOpen = false;
            _tiles.Remove(tile);
        }

        private void HideTile(IKeyboardShortcut shortcut)
        {
            var tiles = _tiles.ToArray();
            foreach (var tile in tiles)
            {
                if (tile.ShortcutContent == shortcut.Content)
                {
                    HideTile(tile);
                    break;
                }
            }
        }

        private string StripNumPrefix(string value)
        {
            var numPadPattern = _numpadRegex.Replace(value, NumpadMatchReplace);
            var dPadPattern = _digitRegex.Replace(numPadPattern, DigitMatchReplace);
            return dPadPattern;
        }

        private static string NumpadMatchReplace(Match match) => match.Value.Replace("NUMPAD", string.Empty);

        private static string DigitMatchReplace(Match match) => match.Value.Replace("D", string.Empty);


        private static bool IsDisconnectedListViewItem(IEquatable<IKeyboardShortcut> shortcut)
        {
            if (shortcut is ShortcutInfo shortcutInfo)
            {
                // if this is a shortcut we put on a ListViewItem container blocking our way before removing it from the list
                if (shortcutInfo.Control is ListViewItem listViewItem)
                {
                    // when our ListViewItem has been removed from the list, the datacontext is updated to Disconnected check the reason why
                    return listViewItem.DataContext.ToString() == "{DisconnectedItem}";

                }
            }

            return false;
        }
        #endregion
    }
}
