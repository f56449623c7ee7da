/*
 * Backs the settings screen. Measure unit, language, barcode type and the data-recall prompt are
 * read from and written to the application settings or the data service on every get and set, so
 * nothing is cached here and each setter raises its own notice. Two commands reset the help
 * balloons or one label type's custom defaults, each followed by an information message. The label
 * type list comes from a SettingsModel that the service locator creates on first use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Main.Models;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;

namespace DYMO.Rhino.Main.ViewModels
{
    [DYMOExport(typeof(SettingsViewModel))]
    public class SettingsViewModel : BaseViewModel
    {
        private readonly Lazy<IApplicationSettings> _settings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();
        private readonly Lazy<IHelpService> _helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>();
        private readonly Lazy<IDataService> _dataService = ServiceLocator.Instance.CreateServiceFromInterface<IDataService>();
        private readonly Lazy<IRhinoUserInteractionService> _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IRhinoUserInteractionService>();
        private readonly Lazy<SettingsModel> _model = new Lazy<SettingsModel>(() => ServiceLocator.Instance.CreateType<SettingsModel>());

        private DelegateCommand _resetHelpBalloonsCommand;
        private DelegateCommand<ILabelType> _resetCustomDefaultsCommand;

        private IApplicationSettings Settings => _settings.Value;

        public ObservableCollection<ILabelType> LabelApplications => _model.Value.AllLabelApplications;

        public MeasureUnits MeasureUnit
        {
            get => Settings.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT);
            set
            {
                Settings.SetValue(SettingsKeys.MEASURE_UNIT, value);
                OnPropertyChanged(nameof(MeasureUnit));
                // IsMetric is derived from MeasureUnit, so its notice is raised here. Setting
                // IsMetric goes through this setter and raises both.
                OnPropertyChanged(nameof(IsMetric));
            }
        }

        public bool IsMetric
        {
            get => MeasureUnit == MeasureUnits.Metric;
            // False maps to Inches, so any unit other than metric reads as not metric, and
            // unchecking always picks Inches.
            set => MeasureUnit = value ? MeasureUnits.Metric : MeasureUnits.Inches;
        }

        /// <summary>
        /// The languages the program has texts for: its own (English) and the language of each satellite
        /// resource assembly in a folder beside it named after its culture.
        /// </summary>
        public IEnumerable<CultureInfo> Languages
        {
            get
            {
                // Satellite assemblies are named after the main assembly plus ".resources.dll",
                // one per culture folder.
                string satellite = GetType().Assembly.GetName().Name + ".resources.dll";
                // English comes first whether or not a folder exists for it. A folder named "de"
                // that holds the satellite file adds German. ToList runs the folder scan once per
                // get.
                return new[] { CultureInfo.GetCultureInfo("en-US") }.Concat(
                    Directory.GetDirectories(AppContext.BaseDirectory)
                        .Where(folder => File.Exists(Path.Combine(folder, satellite)))
                        .Select(folder => CultureInfo.GetCultureInfo(Path.GetFileName(folder)))).ToList();
            }
        }

        /// <summary>The language's LCID; the program shows it from its next start.</summary>
        public int Language
        {
            get => Settings.GetValue<int>(SettingsKeys.LANGUAGE);
            set
            {
                Settings.SetValue(SettingsKeys.LANGUAGE, value);
                OnPropertyChanged(nameof(Language));
            }
        }

        public string BarcodeType
        {
            get => Settings.GetStringValue(SettingsKeys.BARCODETYPE);
            set
            {
                Settings.SetStringValue(SettingsKeys.BARCODETYPE, value);
                OnPropertyChanged(nameof(BarcodeType));
            }
        }

        public bool ShowDataRecall
        {
            // The stored flag is the inverse, so this reads true while the recall dialog is not
            // switched off.
            get => !_dataService.Value.IsRecallDialogOff;
            set
            {
                _dataService.Value.IsRecallDialogOff = !value;
                OnPropertyChanged(nameof(ShowDataRecall));
            }
        }

        public ICommand ResetHelpBalloonsCommand => _resetHelpBalloonsCommand ?? (_resetHelpBalloonsCommand = new DelegateCommand(ResetHelpBalloons));

        /// <summary>
        /// The command is disabled until it is given a label type as its parameter, and a null
        /// parameter keeps it disabled.
        /// </summary>
        public ICommand ResetCustomDefaultsCommand => _resetCustomDefaultsCommand ?? (_resetCustomDefaultsCommand = new DelegateCommand<ILabelType>(ResetCustomDefaults, t => t != null));

        private void ResetHelpBalloons()
        {
            _helpService.Value.ClearHelpBalloonCache();
            // The message follows the cache reset, so it does not appear if the reset throws.
            _interactionService.Value.ShowInfoMessage(SettingScreenViewLoc.ResetSuccessText, SettingScreenViewLoc.ResetHPBalloons, MessageBoxButton.OK);
        }

        private void ResetCustomDefaults(ILabelType labelType)
        {
            _model.Value.ResetCustomDefaults(labelType);
            // Shown only after the model's reset returns for the given label type.
            _interactionService.Value.ShowInfoMessage(SettingScreenViewLoc.ResetDefaultsLabelSuccessText, SettingScreenViewLoc.ResetCustomDefaults, MessageBoxButton.OK);
        }
    }
}
