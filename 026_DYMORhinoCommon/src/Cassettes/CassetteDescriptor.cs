/*
 * Wraps one consumable for a supply picker and derives its size text, preview kind, header colour,
 * and fit with the current printer and label editor. The constructor takes snapshots of the
 * current printer and label type, then subscribes to printer, label type and home page events that
 * replace them. Both fit flags are computed on each read, so every setter and handler only swaps
 * the stored value and raises change notification for the one flag it affects.
 */
using DYMO.Common;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Settings;
using DYMO.WPFCommon.MVVM;
using System;
using System.Linq;
using System.Windows.Media;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.WPFCommon.Controls;

namespace DYMO.Rhino.Common.Cassettes
{
    public class CassetteDescriptor : BasePropertyNotify
    {
        /// <summary>
        /// Each service resolves on first use of Value, which happens in the constructor only for a
        /// non-null consumable.
        /// </summary>
        private readonly Lazy<IApplicationSettings> _applicationSettings = ServiceLocator.Instance.CreateServiceFromInterface<IApplicationSettings>();

        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();

        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();

        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        private IApplicationSettings SettingsService => _applicationSettings.Value;

        private ILabelTypeService LabelTypeService => _labelTypeService.Value;

        private IDYMOEventService EventAggregator => _eventAggregator.Value;

        private IPrinterService PrinterService => _printerService.Value;

        /// <summary>
        /// Both stay null when the constructor gets a null consumable, which makes both fit flags
        /// false until the public setters supply values.
        /// </summary>
        private IGenericPrinter<IConsumable> _currentPrinter;

        private ILabelType _labelType;

        private bool _ignoreEditorCompatibility;

        public bool IsCurrentPrinterCompatible
        {
            get
            {
                if (_currentPrinter != null && Consumable != null)
                {
                    return _currentPrinter.CompatibleConsumables.Contains(Consumable);
                }

                return false;
            }
        }

        /// <summary>
        /// The label type must include the consumable's layout among its flags and must not exclude
        /// its LabelID. A missing label type or consumable gives false unless the constructor or a
        /// home page toggle set the ignore flag.
        /// </summary>
        public bool IsCurrentEditorCompatible
        {
            get
            {
                if (_ignoreEditorCompatibility)
                {
                    return true;
                }

                if (_labelType != null && Consumable != null && _labelType.LabelLayout.HasFlag(Consumable.LabelLayoutType))
                {
                    return !_labelType.ExcludedSKUs.Contains(Consumable.LabelID);
                }

                return false;
            }
        }

        /// <summary>
        /// The tests run in a fixed order and the first that passes wins. So a layout that passes
        /// both the TerminalTopInLabel and Continuous checks previews as TerminalBlockTop.
        /// </summary>
        public LabelPreviewType PreviewType
        {
            get
            {
                if (Consumable == null)
                {
                    return LabelPreviewType.None;
                }

                if (Consumable.LabelLayoutType.ValueInCommon(ELabelLayoutType.TerminalTopInLabel))
                {
                    return LabelPreviewType.TerminalBlockTop;
                }

                if (Consumable.LabelLayoutType.ValueInCommon(ELabelLayoutType.TerminalSideInLabel))
                {
                    return LabelPreviewType.TerminalBlockSide;
                }

                if (Consumable.LabelLayoutType.ValueInCommon(ELabelLayoutType.CassetteBare))
                {
                    return LabelPreviewType.Cassette;
                }

                if (Consumable.LabelLayoutType.ValueInCommon(ELabelLayoutType.Continuous))
                {
                    return LabelPreviewType.WireMarker;
                }

                if (Consumable.LabelLayoutType.ValueInCommon(ELabelLayoutType.DieCutReduced))
                {
                    return LabelPreviewType.Hst;
                }

                if (Consumable.LabelLayoutType.ValueInCommon(ELabelLayoutType.DieCutElectrical))
                {
                    return LabelPreviewType.Point4;
                }

                return LabelPreviewType.None;
            }
        }

        private string _sizeString;

        private IConsumable _consumable;

        /// <summary>
        /// Raises change notification on every set, even when the text is unchanged.
        /// </summary>
        public string SizeString
        {
            get
            {
                return _sizeString;
            }
            set
            {
                _sizeString = value;
                OnPropertyChanged("SizeString");
            }
        }

        public IConsumable Consumable
        {
            get
            {
                return _consumable;
            }
            set
            {
                _consumable = value;
                OnPropertyChanged("Consumable");
            }
        }

        /// <summary>
        /// Only a layout exactly equal to Continuous gets a colour; combined values and other
        /// layouts stay transparent. Three SKUs have their own colours, and every other continuous
        /// SKU takes the last one.
        /// </summary>
        public Color HeaderColor
        {
            get
            {
                if (Consumable == null || Consumable.LabelLayoutType != ELabelLayoutType.Continuous)
                {
                    return Colors.Transparent;
                }

                if (Consumable.SKU == "1868714")
                {
                    return Color.FromRgb(249, 214, 2);
                }

                if (Consumable.SKU == "1868713")
                {
                    return Color.FromRgb(221, 117, 0);
                }

                if (Consumable.SKU == "1868715")
                {
                    return Color.FromRgb(0, 59, 135);
                }

                return Color.FromRgb(217, 1, 17);
            }
        }

        /// <summary>
        /// Read from settings on each access, so the constructor uses whichever unit is saved at
        /// that moment.
        /// </summary>
        public MeasureUnits CurrentMeasureUnit =>

            SettingsService.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT);


        /// <summary>
        /// A null consumable leaves the descriptor empty, with no size text, snapshots or
        /// subscriptions, and ignoreEditorCompatibility is not stored. A given labelType wins over
        /// the service's current one, but only until the next label type event.
        /// </summary>
        public CassetteDescriptor(IConsumable consumable, bool ignoreEditorCompatibility, ILabelType labelType = null)
        {
            if (consumable != null)
            {
                Consumable = consumable;
                _ignoreEditorCompatibility = ignoreEditorCompatibility;
                if (Consumable != null)
                {
                    SizeString = Consumable.GetDisplaySize(CurrentMeasureUnit);
                }

                _currentPrinter = PrinterService.CurrentPrinter;
                _labelType = labelType ?? LabelTypeService.CurrentLabelType;

                // Subscriptions follow the snapshots, so events replace values that are already
                // set.
                EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(PrinterChanged);
                EventAggregator.GetEvent<LabelTypeChangedEvent>().Subscribe(LabelTypeChanged);
                EventAggregator.GetEvent<HomePageToggledEvent>().Subscribe(HandleHomePageToggle);
            }
        }

        /// <summary>
        /// Formats with the passed units, not the saved setting; a null consumable gives an empty
        /// string.
        /// </summary>
        public void UpdateUnits(MeasureUnits units)
        {
            SizeString = Consumable == null ? string.Empty : Consumable.GetDisplaySize(units);
        }

        /// <summary>
        /// Same effect as the printer changed event, for callers that hold the printer directly; a
        /// null printer makes the printer flag false.
        /// </summary>
        public void SetCurrentPrinter(IGenericPrinter<IConsumable> printer)
        {
            _currentPrinter = printer;
            OnPropertyChanged("IsCurrentPrinterCompatible");
        }

        public void SetCurrentLabelType(ILabelType type)
        {
            _labelType = type;
            OnPropertyChanged("IsCurrentEditorCompatible");
        }

        private void PrinterChanged(IGenericPrinter<IConsumable> printer)
        {
            _currentPrinter = printer;
            OnPropertyChanged("IsCurrentPrinterCompatible");
        }

        private void LabelTypeChanged(ILabelType type)
        {
            _labelType = type;
            OnPropertyChanged("IsCurrentEditorCompatible");
        }

        /// <summary>
        /// True forces the editor flag to true; false restores the label type check.
        /// </summary>
        private void HandleHomePageToggle(bool state)
        {
            _ignoreEditorCompatibility = state;
            OnPropertyChanged("IsCurrentEditorCompatible");
        }
    }
}
