/*
 * Exposes the files stored on the current printer, split into job, image and template lists, along
 * with flags that tell the view whether file or image transfer is possible. The flags are computed
 * on every read from PrinterService.CurrentPrinter, while each list is built once from the
 * printer's communication library and then cached. A PrinterChangedEvent subscription made in the
 * constructor clears the three caches and raises their change notifications, so bound views read
 * them again and the lists are rebuilt for the new printer.
 */
using System;
using System.Collections.ObjectModel;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Printer.Communication.Base.FileSystem;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.MVVM.Models;

namespace DYMO.Rhino.Main.Models
{
    [DYMOExport(typeof(ManageFilesModel))]
    public class ManageFilesModel : BaseModel
    {
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        private object _printerChangedEventTicket;
        private ObservableCollection<FileType> _jobFiles;
        private ObservableCollection<FileType> _imageFiles;
        private ObservableCollection<FileType> _templateFiles;

        ////////////Properties///////////////////////////////////////////////////////////

        #region Properties

        /// <summary>
        /// Instance of Print service
        /// </summary>
        private IPrinterService PrinterService
        {
            get { return _printerService.Value; }
        }

        /// <summary>
        /// Instance of Event aggregator
        /// </summary>
        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        public IPrinterCommunication CommEnabledPrinter
        {
            // Null when the current printer does not implement the communication interface; the
            // members below test PrinterHasCommLib first, so the && short-circuit keeps a null
            // value from being dereferenced.
            get { return PrinterService.CurrentPrinter as IPrinterCommunication; }
        }

        public bool PrinterHasCommLib
        {
            get { return PrinterService.CurrentPrinter is IPrinterCommunication; }
        }

        public bool EnabledFileTransfer
        {
            get
            {
                return PrinterHasCommLib && CommEnabledPrinter.CommunicationLibrary != null;
            }
        }

        public bool EnableImageTransfer
        {
            get
            {
                // Same test as EnabledFileTransfer, and also false while the printer reports
                // IsRequiredToLock.
                return PrinterHasCommLib && CommEnabledPrinter.CommunicationLibrary != null && !CommEnabledPrinter.IsRequiredToLock;
            }
        }

        /// <summary>
        /// The printer's files are asked for only while its communication library is connected to it (a printer that is
        /// locked for file management lists its files once connected); until then the printer shows none.
        /// </summary>
        private bool IsPrinterFileListAvailable
        {
            get { return EnabledFileTransfer && CommEnabledPrinter.CommunicationLibrary.IsPrinterConnected; }
        }

        public ObservableCollection<FileType> JobFilesOnPrinter
        {
            get
            {
                // Built on first read and cached. The new collection copies the library's list at
                // that moment, so later changes on the printer show up only after the field is set
                // to null again. When no list is available, an empty collection is cached, and
                // connecting later does not fill it until that reset.
                return _jobFiles ?? (_jobFiles = IsPrinterFileListAvailable ? new ObservableCollection<FileType>(CommEnabledPrinter.CommunicationLibrary.JobFiles) : new ObservableCollection<FileType>());
            }
            set
            {
                _jobFiles = value;
                OnPropertyChanged("JobFilesOnPrinter");
            }
        }

        public ObservableCollection<FileType> ImageFilesOnPrinter
        {
            get
            {
                // Same lazy caching and reset rule as JobFilesOnPrinter, using the library's image
                // list.
                if (_imageFiles == null)
                    _imageFiles = IsPrinterFileListAvailable ? new ObservableCollection<FileType>(CommEnabledPrinter.CommunicationLibrary.ImageFiles) : new ObservableCollection<FileType>();

                return _imageFiles;
            }
            set
            {
                _imageFiles = value;
                OnPropertyChanged("ImageFilesOnPrinter");
            }
        }

        public ObservableCollection<FileType> TemplateFilesOnPrinter
        {
            get
            {
                if (_templateFiles == null)
                    _templateFiles = IsPrinterFileListAvailable ? new ObservableCollection<FileType>(CommEnabledPrinter.CommunicationLibrary.TemplateFiles) : new ObservableCollection<FileType>();

                return _templateFiles;
            }
            set
            {
                _templateFiles = value;
                OnPropertyChanged("TemplateFilesOnPrinter");
            }
        }

        public bool IsCurrentPrinterConnected
        {
            get { return PrinterService.CurrentPrinter.IsConnected; }
        }
        #endregion

        /// <summary>
        /// CTOR
        /// </summary>
        public ManageFilesModel()
        {
            // The returned ticket is kept in a field; the handler is the only place in this class
            // that resets the cached lists.
            _printerChangedEventTicket = EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(HandlePrinterChanged);
        }

        private void HandlePrinterChanged(IGenericPrinter<DYMO.DLS.Runtime.IConsumable> printer)
        {
            // Setting null raises the change notification without building anything, and the next
            // read of each property rebuilds its list for the new printer. Of the flags, only
            // EnableImageTransfer is announced here; the others are computed afresh whenever a
            // binding reads them.
            JobFilesOnPrinter = null;
            ImageFilesOnPrinter = null;
            TemplateFilesOnPrinter = null;
            OnPropertyChanged("EnableImageTransfer");
        }
    }
}
