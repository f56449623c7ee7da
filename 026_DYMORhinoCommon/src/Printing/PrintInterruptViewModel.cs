/*
 * A view model for the print-interruption dialog. It is a thin wrapper over a PrintInterruptModel
 * and forwards every model property change under the same name, so view bindings to the read-only
 * pass-through properties update. Assigning a new issue resets the model's settings before storing
 * it. The load and unload commands forward to the model. Continue printing closes the dialog with
 * a true result through a CloseDialogCommand that the host must assign.
 */
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.Printing.Models;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.MVVM.ViewModels;
using System;
using System.Windows.Input;

namespace DYMO.Rhino.Common.Printing
{
    public class PrintInterruptViewModel : BaseViewModel, IDialogContentEx
    {
        #region Private Fields

        private PrintInterruptModel _model;
        private DelegateCommand
            _loadedCommand,
            _unloadedCommand,
            _continuePrintingCommand;
        #endregion

        #region Public Properties

        protected PrintInterruptModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        #endregion

        #region Construction
        /// <summary>
        /// Initialize must run before the subscription, because it is what creates _model.
        /// </summary>
        public PrintInterruptViewModel()
        {
            Initialize();
            _model.PropertyChanged += delegate(object o, System.ComponentModel.PropertyChangedEventArgs a)
                 {
                     // Names are passed through unchanged. This relies on each forwarding property
                     // below having the same name as its model property.
                     OnPropertyChanged(a.PropertyName);
                 };
        }
        #endregion

        #region Private Methods
        private void Initialize()
        {
            Model = new PrintInterruptModel();
        }
        #endregion

        #region Public Properties
        public EPrintInterruptIssue PrintIssue
        {
            get { return Model.PrintIssue; }
            set
            {
                // Settings from the previous issue are cleared first, so the new issue starts from
                // defaults.
                Model.ResetSettings();
                Model.PrintIssue = value;
            }
        }

        /// <summary>
        /// Held only here, with no change notification and no link to the model.
        /// </summary>
        public Int32 LabelToResumeFrom
        {
            get;
            set;
        }

        public string PrintIssueTitle
        {
            get { return Model.PrintIssueTitle; }
        }

        public string PrintIssueSolution
        {
            get { return Model.PrintIssueSolution; }
        }

        public EPrintInterruptSeverity Severity
        {
            get { return Model.Severity; }
        }

        public Boolean IssueSolved
        {
            get { return Model.IssueSolved; }
        }

        public Boolean IsOpen
        {
            get { return Model.IsOpen; }
        }

        public Boolean InterruptsPrinting
        {
            get { return Model.InterruptsPrinting; }
        }

        public Boolean NeedsFormFeed
        {
            get { return Model.NeedsFormFeed; }
        }

        public Boolean IsRecommendedCassetteVisible
        {
            get { return Model.IsRecommendedCassetteVisible; }
        }

        public Boolean ShowPrintDocText
        {
            get { return Model.ShowPrintDocText; }
        }

        public CassetteDescriptor RecommendedSKU
        {
            get { return Model.RecommendedSKU; }
        }

        public Boolean CanPrint
        {
            get { return Model.CanPrint; }
        }
        #endregion

        #region Commands
        #region LoadedCommand
        public ICommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new DelegateCommand(Loaded);
                }

                return _loadedCommand;
            }
        }

        void Loaded()
        {
            // Model state is set up when the view loads and released again by Unloaded.
            Model.Loaded();
        }
        #endregion

        #region UnloadedCommand
        public ICommand UnloadedCommand
        {
            get
            {
                if (_unloadedCommand == null)
                {
                    _unloadedCommand = new DelegateCommand(Unloaded);
                }

                return _unloadedCommand;
            }
        }

        void Unloaded()
        {
            Model.Unloaded();
        }
        #endregion

        #region ContinuePrintingCommand
        public ICommand ContinuePrintingCommand
        {
            get
            {
                if (_continuePrintingCommand == null)
                {
                    _continuePrintingCommand = new DelegateCommand(ContinuePrinting);
                }

                return _continuePrintingCommand;
            }
        }

        private void ContinuePrinting()
        {
            // Executes the host-supplied close command with true. If the host has not assigned
            // CloseDialogCommand, this throws on a null reference.
            this.CloseDialogCommand.Execute(true);
        }
        #endregion
        #endregion

        #region IDialogContentEx Members

        public string ActionName
        {
            get { return Model.ActionName; }
        }

        public string CancelName
        {
            get { return Model.CancelName; }
        }

        public string Title
        {
            get { return Model.Title; }
        }

        /// <summary>
        /// Returns null, so no learn-more link is offered.
        /// </summary>
        public string LearnMoreLink
        {
            get { return null; }
        }

        /// <summary>
        /// Mirrors CanPrint, so the dialog action is enabled only when the model allows printing.
        /// </summary>
        public bool CanExecute()
        {
            return Model.CanPrint;
        }

        /// <summary>
        /// Set by the dialog host. It is used by ContinuePrinting to close the dialog.
        /// </summary>
        public ICommand CloseDialogCommand
        {
            get;
            set;
        }

        #endregion
    }
}
