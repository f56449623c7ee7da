/*
 * Copies installer choices for language, measure unit and data collection consent from the current
 * user's registry into the application settings, then saves them. Each value overrides a setting
 * only when the installer value is new and the user has not changed that setting since the last
 * installer value was applied. The last applied installer value for each setting is stored
 * alongside it so that later runs can tell these cases apart.
 */
using System;
using System.Globalization;
using DYMO.CrossPlatform.Common;

namespace DYMO.Rhino.Main.Services
{
    public static class InstallerSettingsSync
    {
        private const string InstallerRegistryKeyPath = @"SOFTWARE\DYMO\DYMO ID";

        public static void Apply()
        {
            using (var installerKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(InstallerRegistryKeyPath))
            {
                // Returning here also skips the final Save, so without the key nothing is changed
                // or written.
                if (installerKey == null)
                {
                    return;
                }

                // The comparison is done on text, so the integer is formatted with the invariant
                // culture to match the registry string exactly.
                ApplySetting(installerKey, "Language",
                    () => ((Properties.Settings)Properties.Settings.Default).LastAppliedInstallerLanguage,
                    (v) => { ((Properties.Settings)Properties.Settings.Default).LastAppliedInstallerLanguage = v; },
                    () => ((Properties.Settings)Properties.Settings.Default).Language.ToString(CultureInfo.InvariantCulture),
                    (v) => { ((Properties.Settings)Properties.Settings.Default).Language = int.Parse(v, CultureInfo.InvariantCulture); });

                ApplySetting(installerKey, "MeasureUnit",
                    () => ((Properties.Settings)Properties.Settings.Default).LastAppliedInstallerMeasureUnit,
                    (v) => { ((Properties.Settings)Properties.Settings.Default).LastAppliedInstallerMeasureUnit = v; },
                    () => ((Properties.Settings)Properties.Settings.Default).MeasureUnit.ToString(),
                    (v) => { ((Properties.Settings)Properties.Settings.Default).MeasureUnit = (DYMO.Common.MeasureUnits)Enum.Parse(typeof(DYMO.Common.MeasureUnits), v); });

                ApplySetting(installerKey, "DataCollectionAgreement",
                    () => ((Properties.Settings)Properties.Settings.Default).LastAppliedInstallerDataCollectionAgreement,
                    (v) => { ((Properties.Settings)Properties.Settings.Default).LastAppliedInstallerDataCollectionAgreement = v; },
                    () => ((Properties.Settings)Properties.Settings.Default).DataCollectionAgreement.ToString(),
                    (v) => { ((Properties.Settings)Properties.Settings.Default).DataCollectionAgreement = bool.Parse(v); });
            }

            ((System.Configuration.ApplicationSettingsBase)Properties.Settings.Default).Save();
        }

        private static void ApplySetting(Microsoft.Win32.RegistryKey installerKey, string valueName, Func<string> getLastApplied, Action<string> setLastApplied, Func<string> getCurrent, Action<string> applyValue)
        {
            // A missing value, or a value that is not a string, leaves the setting alone.
            var installerValue = installerKey.GetValue(valueName) as string;
            if (installerValue == null)
            {
                return;
            }

            var lastAppliedValue = getLastApplied();
            if (installerValue == lastAppliedValue)
            {
                return;
            }

            // A current value that still matches the last applied one means the user has not
            // changed it. For example, last applied "1", current 1 and installer "2" sets Language
            // to 2, but a current value of 3 is kept.
            if (getCurrent() == lastAppliedValue)
            {
                try
                {
                    applyValue(installerValue);
                }
                catch (Exception ex)
                {
                    DYMOLog.Error(ex);
                }
            }

            // This is recorded even when the value was not applied or failed to parse, so the same
            // installer value is not tried again.
            setLastApplied(installerValue);
        }
    }
}
