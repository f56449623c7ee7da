/*
 * Backs the home page view: it holds the selected tab, in-context help, an editor-loaded flag and
 * a continue-editing message. The constructor subscribes handlers for cassette, printer, home-page
 * toggle and label-type events. Reset records the current SKU as a baseline. Later cassette or
 * printer changes recompute the message by checking the current SKU against the label type's
 * available SKUs and that baseline. The in-context help handler is subscribed when the page is
 * toggled shown and unsubscribed when it is toggled hidden.
 */
using System;
using System.Windows;
using DYMO.CrossPlatform.Common.DisposeHandling;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Utilities;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.MVVM.Models;
using DYMO.WPFCommon.Controls;

namespace DYMO.Rhino.Main.Models
{
	[DYMOExport(typeof(HomePageModel), false)]
	public class HomePageModel : BaseModel
	{
		/// <summary>
		/// Each Lazy resolves its service through the locator only on the first read of its
		/// property.
		/// </summary>
		private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
		private IDYMOEventService EventAggregator
		{
			get { return _eventAggregator.Value; }
		}
		private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
		private ISKUService ConsumableService
		{
			get { return _consumableService.Value; }
		}
		private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
		private ILabelTypeService LabelTypeService
		{
			get { return _labelTypeService.Value; }
		}
		private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
		private IPrinterService PrinterService
		{
			get { return _printerService.Value; }
		}
		private readonly Lazy<IHelpService> _helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>();
		private IHelpService HelpService
		{
			get { return _helpService.Value; }
		}

		/// <summary>
		/// Baseline SKU set by Reset and compared with the current SKU to decide whether the layout
		/// must be cleared.
		/// </summary>
		private IConsumable _currentConsumable;
		private bool _homePageStatus;
		/// <summary>
		/// Subscription token; it is passed to Unsubscribe when the home page is toggled hidden.
		/// </summary>
		private object _inContextHelpDisplayChangeEventTicket;
		private object _appSelectionCassetteChangedEventTicket;
		private object _printerChangedEventTicket;
		private object _homePageToggledEventTicket;
		private object _labelTypeChangedEventTicket;
		private string _continueEditingText;
		private int _selectedTabIndex;
		private bool _isEditorLoaded;

		public HomePageModel()
		{
			_appSelectionCassetteChangedEventTicket = EventAggregator.GetEvent<AppSelectionCassetteChangedEvent>().Subscribe(AppSelCassetteChanged);
			_printerChangedEventTicket = EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(PrinterChanged);
			_homePageToggledEventTicket = EventAggregator.GetEvent<HomePageToggledEvent>().Subscribe(HomePageToggled);
			_labelTypeChangedEventTicket = EventAggregator.GetEvent<LabelTypeChangedEvent>().Subscribe(HandleLabelTypeChanged);
		}

		public string ContinueEditingText
		{
			get { return _continueEditingText; }
			set
			{
				_continueEditingText = value;
				OnPropertyChanged("ContinueEditingText");
			}
		}

		public int SelectedTabIndex
		{
			get { return _selectedTabIndex; }
			set
			{
				_selectedTabIndex = value;
				OnPropertyChanged("SelectedTabIndex");
			}
		}

		public bool ShowInContextHelp
		{
			get
			{
				return HelpService.ShowInContextHelp;
			}
			set
			{
				HelpService.ShowInContextHelp = value;
				OnPropertyChanged("ShowInContextHelp");
			}
		}

		public bool IsEditorLoaded
		{
			get { return _isEditorLoaded; }
			set
			{
				_isEditorLoaded = value;
				this.OnPropertyChanged(nameof(IsEditorLoaded));
			}
		}

		public bool HomePageStatus
		{
			get { return _homePageStatus; }
		}

		/// <summary>
		/// An `as` cast that yields null for printers without IPrinterCommunication makes the check
		/// fall through to false.
		/// </summary>
		public bool IsConnectedAndLockRequired
		{
			get
			{
				if ((PrinterService.CurrentPrinter.IsConnected) &&
					(PrinterService.CurrentPrinter as IPrinterCommunication) is var _currComm &&
					_currComm != null)
				{
					return _currComm.IsRequiredToLock;
				}
				return false;
			}
		}

		/// <summary>
		/// Call before relying on the continue-editing message, since it sets the baseline that
		/// UpdateContinueEditingText dereferences.
		/// </summary>
		public void Reset()
		{
			ContinueEditingText = string.Empty;
			_currentConsumable = ConsumableService.CurrentSKU;
		}

		private void AppSelCassetteChanged(IConsumable consumable)
		{
			UpdateContinueEditingText();
		}


		private void PrinterChanged(IGenericPrinter<IConsumable> printer)
		{
			UpdateContinueEditingText();
		}

		private void HomePageToggled(bool status)
		{
			// The busy cursor lasts until the using block disposes it.
			using (new WaitCursor())
			{
				if (status)
				{
					SelectedTabIndex = 0;

					_inContextHelpDisplayChangeEventTicket = EventAggregator.GetEvent<InContextHelpDisplayChangeEvent>()
						.Subscribe(HandleInContextHelpChanged);
					// Makes bindings reread the help flag, which may have changed in the help
					// service while the page was hidden.
					OnPropertyChanged("ShowInContextHelp");
				}
				else
				{
					EventAggregator.GetEvent<InContextHelpDisplayChangeEvent>().Unsubscribe(_inContextHelpDisplayChangeEventTicket);
				}

				// UpdateContinueEditingText ignores events while this is false.
				_homePageStatus = status;

				//fire only when switching to false
				if (!_homePageStatus)
				{
					OnPropertyChanged("HomePageStatus");
				}
			}
		}

		private void HandleLabelTypeChanged(ILabelType labelType)
		{
			// A null label type means no label is being edited.
			IsEditorLoaded = labelType != null;
		}

		private void UpdateContinueEditingText()
		{
			// When no label type is set or the page is hidden, the previous message stays
			// unchanged.
			if (LabelTypeService.CurrentLabelType == null) return;

			if (!_homePageStatus)
			{
				return;
			}

			//confirm that the consumable is avaliable for the label
			var skus = ConsumableService.GetAvailableSKUsForEditor(LabelTypeService.CurrentLabelType, PrinterService.CurrentPrinter);
			if (!skus.Contains(ConsumableService.CurrentSKU))
			{
				// If the SKU is not usable with this label type, a reset message is shown, worded
				// by whether the printer is an IXTLPrinter.
				ContinueEditingText = PrinterService.CurrentPrinter is IXTLPrinter ?
						HomePageLoc.ContinueEditingReset : HomePageLoc.ContinueEditingResetPrinter;
			}
			else if (!(LabelTypeService.CurrentLabelType.IsAutoLayout))
			{
				// For fixed layouts, a different layout type or width from the baseline means the
				// label must be cleared. For example, a baseline width of 12 and a current width
				// of 9 gives the clear message.
				if ((_currentConsumable.LabelLayoutType != ConsumableService.CurrentSKU.LabelLayoutType) ||
					(_currentConsumable.LabelWidth != ConsumableService.CurrentSKU.LabelWidth))
				{
					ContinueEditingText = HomePageLoc.ContinueEditingClear;
				}
				else
				{
					ContinueEditingText = string.Empty;
				}
			}
			else
			{
				ContinueEditingText = string.Empty;
			}
		}

		private void HandleInContextHelpChanged(bool bShow)
		{
			// Goes through the setter, so the value is stored in the help service and the change
			// is notified.
			ShowInContextHelp = bShow;
		}
	}
}
