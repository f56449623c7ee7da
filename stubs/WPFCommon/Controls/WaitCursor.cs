// Stand-in for the WPFCommon library: shows the wait cursor while alive (using-block); puts the previous
// one back when disposed. Outside a running WPF application it does nothing (and loads no WPF assembly).
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DYMO.WPFCommon.Controls
{
    public sealed class WaitCursor : IDisposable
    {
        private readonly object _previous;
        private readonly bool _applied;

        public WaitCursor()
        {
            if (WpfLoaded())
            {
                _previous = SetWait();
                _applied = true;
            }
        }

        public void Dispose()
        {
            if (_applied)
            {
                Restore(_previous);
            }
        }

        private static bool WpfLoaded()
        {
            return AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object SetWait()
        {
            return WpfCursor.Swap(System.Windows.Input.Cursors.Wait);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Restore(object previous)
        {
            WpfCursor.Swap(previous as System.Windows.Input.Cursor);
        }

        private static class WpfCursor
        {
            public static object Swap(System.Windows.Input.Cursor cursor)
            {
                var app = System.Windows.Application.Current;
                if (app == null)
                {
                    return null;
                }
                object previous = null;
                app.Dispatcher.Invoke(() =>
                {
                    previous = System.Windows.Input.Mouse.OverrideCursor;
                    System.Windows.Input.Mouse.OverrideCursor = cursor;
                });
                return previous;
            }
        }
    }
}
