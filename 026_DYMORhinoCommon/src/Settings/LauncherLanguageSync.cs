/*
 * Shares the UI language with another process through a per-user registry value and a named event.
 * Publish stores the language id as a DWORD and then signals the event. OpenOrCreateChangedEvent
 * gives any process the same event to wait on before it calls TryRead for the new value.
 */
using System.Threading;
using Microsoft.Win32;

namespace DYMO.Rhino.Common.Settings
{
    public static class LauncherLanguageSync
    {
        private const string RegistryKeyPath = @"SOFTWARE\DYMO\DYMO ID";
        private const string RegistryValueName = "CurrentUILanguage";
        private const string InstallerLanguageValueName = "Language";
        private const string ChangedEventName = "DymoId_LanguageChanged";

        public static void Publish(int lcid)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath))
            {
                key?.SetValue(RegistryValueName, lcid, RegistryValueKind.DWord);
            }

            using (EventWaitHandle evt = OpenOrCreateChangedEvent())
            {
                // The event is auto-reset: a Set releases one waiter, or stays set until one
                // waits. That holds only while some process keeps the event open, since this
                // handle is closed right after Set.
                evt.Set();
            }
        }

        public static bool TryRead(out int lcid)
        {
            lcid = 0;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
            {
                // A DWORD value comes back as an int, so Publish(1033) followed by TryRead yields
                // 1033. A missing key, a missing value or a value of another kind returns false.
                if (!(key?.GetValue(RegistryValueName) is int i))
                    return false;

                lcid = i;
                return true;
            }
        }

        public static bool TryReadInstallerLanguage(out int lcid)
        {
            lcid = 0;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
            {
                string v = key?.GetValue(InstallerLanguageValueName) as string;
                // The installer value is stored as a string: "1031" gives 1031, and a non-numeric
                // string returns false with lcid left at 0.
                return v != null && int.TryParse(v, out lcid);
            }
        }

        public static EventWaitHandle OpenOrCreateChangedEvent()
        {
            return new EventWaitHandle(false, EventResetMode.AutoReset, ChangedEventName);
        }
    }
}
