/*
 * Holds the shared logic that home-page file screens use to prepare label templates and
 * data-driven job files and send them to the current printer. Services are resolved lazily from
 * the service locator, and the current printer and its device id are refreshed whenever a
 * printer-changed event arrives. PutTemplateFile finds a template by the GUID in its file name and
 * makes an untranslated copy: localized text becomes resource keys, each supported culture's
 * string is stored, and its labels are expanded per supported cassette. It then serializes the
 * copy under a per-device folder and uploads it through the printer's communication library.
 * Subclasses supply the background-worker handlers that the constructor wires up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows;
using System.Resources;
using System.Threading;
using System.Windows.Threading;

using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Exceptions;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Data;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.JobFile;
using DYMO.Rhino.Common.Templates;
using DYMO.Rhino.Main.Misc;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.MVVM.Models;
using DYMO.WPFCommon.HelperClasses;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.Rhino.Main.Models.HomePage
{
    public abstract class ManageFilesBaseModel : BaseModel
    {
        #region Fields

        private const string CONT_WIDTHS = "SupportedContinuousWidths";
        private const string DIECUTS = "SupportedDieCutCassettes";

        /// <summary>
        /// Joins a template's base name and a data-row index when per-row job files are named, e.g.
        /// "Job" and row 3 give "Job_row3" plus the original extension.
        /// </summary>
        internal const string ROW_SEPERATER = "_row";
        private string _deviceId = string.Empty;

        /// <summary>
        /// Each service is resolved on first access through its wrapper property, not when the
        /// model is constructed.
        /// </summary>
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();
        private readonly Lazy<ITemplateService> _templateService = ServiceLocator.Instance.CreateServiceFromInterface<ITemplateService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private readonly Lazy<IHelpService> _helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>();

        /// <summary>
        /// Created in the constructor with DoWork and RunWorkerCompleted bound to the abstract
        /// handlers, so a subclass only has to implement them and call RunWorkerAsync.
        /// </summary>
        public BackgroundWorker bgWorker;
        private Visibility _disableTemplateProperty;
        private IGenericPrinter<IConsumable> _currentPrinter;
        private IHelpService HelpService { get { return _helpService.Value; } }

        #endregion Fields

        #region Constructors, Destructors and Finalizers

        public ManageFilesBaseModel()
        {
            CurrentPrinter = PrinterService.CurrentPrinter;
            EventAggregator.GetEvent<PrinterChangedEvent>().Subscribe(HandlePrinterChanged);
            // Help visibility changes made elsewhere are relayed as a property change, so bindings
            // re-read ShowInContextHelp from the help service.
            EventAggregator.GetEvent<InContextHelpDisplayChangeEvent>().Subscribe(show => OnPropertyChanged("ShowInContextHelp"));

            SetDeviceID();

            if (bgWorker == null)
            {
                bgWorker = new BackgroundWorker();
                bgWorker.DoWork += bgWorker_DoWork;
                bgWorker.RunWorkerCompleted += bgWorker_RunWorkerCompleted;
            }
        }

        #endregion Constructors, Destructors and Finalizers

        #region Properties

        public string deviceID
        {
            // Newline characters are stripped on every read, e.g. a stored "ABC123\n" is returned
            // as "ABC123"; the raw value stays in the field.
            get { return _deviceId.Replace("\n", ""); }
            set
            {
                _deviceId = value;
            }
        }

        public bool PrinterHasCommLib
        {
            // False when there is no current printer or it lacks a communication library;
            // CommEnabledPrinter is null in exactly those cases.
            get { return CurrentPrinter is IPrinterCommunication; }
        }

        public IPrinterCommunication CommEnabledPrinter
        {
            get { return CurrentPrinter as IPrinterCommunication; }
        }

        protected IPrinterService PrinterService
        {
            get { return _printerService.Value; }
        }

        protected IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        protected ISKUService ConsumableService
        {
            get { return _consumableService.Value; }
        }

        public ITemplateService TemplateService
        {
            get { return _templateService.Value; }
        }

        public ILabelTypeService LabelTypeService
        {
            get { return _labelTypeService.Value; }
        }

        public IDYMOLogging Logger
        {
            get { return _logger.Value; }
        }

        /// <summary>
        /// Subscribed in the constructor; recomputing the device id here makes later template paths
        /// point at the new printer's folder.
        /// </summary>
        protected virtual void HandlePrinterChanged(IGenericPrinter<IConsumable> printer)
        {
            CurrentPrinter = printer;
            SetDeviceID();
        }

        public IGenericPrinter<IConsumable> CurrentPrinter
        {
            get
            {
                return _currentPrinter;
            }
            set
            {
                _currentPrinter = value;
                OnPropertyChanged("CurrentPrinter");
            }
        }

        public Visibility DisableTemplate
        {
            get
            {
                return _disableTemplateProperty;
            }
            set
            {
                _disableTemplateProperty = value;
                OnPropertyChanged("DisableTemplate");
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// The file name must be "&lt;guid&gt;&lt;extension&gt;": the extension selects the label
        /// type and the name part is parsed as the template GUID. Guid.Parse sits outside the try,
        /// so a malformed name throws to the caller. With no localFilePath the file goes to
        /// LocalApplicationData\DYMO\&lt;deviceID&gt;\Templates\&lt;name&gt;, and the method
        /// returns silently if no device id can be found. With doNotSerialization set nothing is
        /// written, so the file must already exist at filePath before it is uploaded.
        /// </summary>
        public void PutTemplateFile(string templateFileName, string localFilePath = "", bool doNotSerialization = false)
        {
            var lblType = LabelTypeService.GetLabelTypeFromTemplateFileExtension(
                Path.GetExtension(templateFileName));

            Guid templateId = Guid.Parse(Path.GetFileNameWithoutExtension(templateFileName));

            string filePath = localFilePath;

            try
            {
                // First throws InvalidOperationException when no template of this label type has
                // the GUID; that lands in the catch below and is logged.
                LabelTemplate templateFile = TemplateService.GetTemplates(lblType).Templates.First(temp => temp.GUID == templateId);
                templateFile = Untranslate(templateFile);

                if (string.IsNullOrEmpty(filePath))
                {
                    // The device id is recomputed once here because the printer may have connected
                    // after the last printer-changed event.
                    if (string.IsNullOrEmpty(deviceID))
                        SetDeviceID();

                    if (string.IsNullOrEmpty(deviceID))
                        return;

                    //Version 1.5.0.x onwards we write to user apppdata folder rather then common folder
                    filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

                    filePath = Path.Combine(filePath, "DYMO");

                    filePath = Path.Combine(filePath, deviceID);

                    filePath = Path.Combine(filePath, "Templates");

                    filePath = Path.Combine(filePath, templateFileName);
                }

                // Serialization is skipped when the caller has already written the file, but the
                // upload below still runs.
                if (!doNotSerialization)
                {
                    using (new ScopeUSLocale())
                        XMLSerializationHelpers.Serialize(filePath, templateFile);
                }

                if (PrinterHasCommLib)
                    CommEnabledPrinter.CommunicationLibrary.PutFile(EPrinterFileType.Template, filePath, templateFileName);
            }
            catch (PrinterCommunicationException ex)
            {
                Logger.Exception(ex);
            }
            catch (InvalidOperationException ex)
            {
                // When the exception text contains this CreateFile failure, the upload is
                // attempted once more and a warning is logged; a second failure is not caught
                // here. Any other InvalidOperationException, including a missing template, is only
                // logged.
                if (ex.ToString().Contains("CreateFile() failed rc = 32"))
                {
                    if (CurrentPrinter is IPrinterCommunication)
                    {
                        CommEnabledPrinter.CommunicationLibrary.PutFile(EPrinterFileType.Template, filePath,
                        templateFileName);
                        Logger.Warning("Retry for file:" + filePath);
                    }
                }
                else
                {
                    Logger.Exception(ex);
                }
            }
            catch (FileManagementException)
            {
                // File-management failures are the only ones passed back to the caller; every
                // other failure is logged or retried here.
                throw;
            }
            catch (Exception ex)
            {
                if (ex.ToString().Contains("CreateFile() failed rc = 32"))
                {
                    if (PrinterHasCommLib)
                    {
                        CommEnabledPrinter.CommunicationLibrary.PutFile(EPrinterFileType.Template, filePath,
                        templateFileName);
                        Logger.Warning("Retry for file:" + filePath);
                    }
                }
                else
                {
                    Logger.Exception(ex);
                }
            }
        }

        /// <summary>
        /// The id is empty unless the printer service's current printer is connected and the
        /// model's printer has a communication library. Printers that require locking take the
        /// printer service's cached id rather than querying the library.
        /// </summary>
        protected void SetDeviceID()
        {
            if (PrinterHasCommLib && PrinterService.CurrentPrinter.IsConnected)
            {
                if (CommEnabledPrinter.IsRequiredToLock)
                {
                    deviceID = PrinterService.GetCachedDeviceID();
                }
                else
                {
                    deviceID = CommEnabledPrinter.CommunicationLibrary != null ? CommEnabledPrinter.CommunicationLibrary.GetDeviceID() : string.Empty;
                }
            }
            else
            {
                deviceID = string.Empty;
            }
        }

        /// <summary>
        /// Works on a serialization clone, so the template held by the template service stays
        /// unchanged. A template pack whose label type matches the template must exist. The culture
        /// name is read on the UI dispatcher because this can run on the background worker. Text
        /// objects and properties are untranslated before labels are inflated, so the inflated
        /// labels start from key text.
        /// </summary>
        private LabelTemplate Untranslate(LabelTemplate template)
        {
            var toReturn = XMLSerializationHelpers.CloneSerialize(template);
            var translationResource = TemplateService.TemplatePacks.FirstOrDefault(p => p.LabelType.Equals(toReturn.LabelType));
            string currentCulture = Application.Current.Dispatcher.Invoke(() => CultureInfo.CurrentUICulture.Name);
            UnstranslateLabelObjects(toReturn, translationResource.ResourceManager, currentCulture);
            UnstranslateProperties(toReturn, translationResource.ResourceManager, currentCulture);
            InflateTemplateLabels(toReturn);
            return toReturn;
        }

        /// <summary>
        /// Editor-state templates keep their labels as they are. Otherwise the label list is
        /// rebuilt from the two comma-separated properties, and it ends up empty when neither
        /// property is present.
        /// </summary>
        private void InflateTemplateLabels(LabelTemplate template)
        {
            if (template.TemplateType == ETemplateType.EditorState)
                return;

            List<DieCutLabel> transformedLabels = new List<DieCutLabel>();
            var temp = template.Labels.First() as DieCutLabel;

            string widthProp;
            if (template.Properties.TryGetValue(CONT_WIDTHS, out widthProp))
            {
                // A trailing comma is trimmed first, so "W6,OneHalf," yields two widths and two
                // continuous labels. Each label is transformed from the template's first label
                // using the first non-die-cut SKU of that width. An unknown width name, or a width
                // with no SKU, throws.
                foreach (var width in widthProp.TrimEnd(',').Split(','))
                {
                    var hasWidth = (ELabelWidth)Enum.Parse(typeof(ELabelWidth), width);

                    var relevantCassettes = ConsumableService.AllSKUs.Cast<IConsumable>()
                        .Where(c => c.IsDieCut == false && c.LabelWidth == hasWidth);

                    transformedLabels.Add(LabelTransformer.TransformLabel(temp, relevantCassettes.First()));
                }
            }

            string dieCutProp;
            if (template.Properties.TryGetValue(DIECUTS, out dieCutProp))
            {
                var paperNames = dieCutProp.TrimEnd(',').Split(',');
                // Paper names with no die-cut SKU are skipped. For a match, the source label is
                // the one whose paper name equals the cassette's internal paper name. If none
                // matches, the previously chosen label is reused, which may be a label picked for
                // an earlier paper name.
                for (var i = 0; i < paperNames.Length; i++)
                {
                    var paperName = paperNames[i];
                    var cassette = ConsumableService.AllSKUs.Cast<IConsumable>()
                        .Where(consumable => consumable.IsDieCut && consumable.LabelID.Equals(paperName))
                        .FirstOrDefault();

                    if (cassette != null)
                    {
                        temp = template.Labels
                            .FirstOrDefault(p => (p as DieCutLabel)?.LabelInfo.PaperName == cassette.InternalPaperInfo.Name)
                            as DieCutLabel ?? temp;
                        transformedLabels.Add(LabelTransformer.TransformLabel(temp, cassette));
                    }
                }
                
            }

            template.Labels.Clear();
            template.Labels.AddRange(transformedLabels);
        }

        /// <summary>
        /// Only listed keys that are present are changed. A value is swapped for its resource key
        /// only when exactly one entry in the current culture's resource set (with parent-culture
        /// fallback) has that value. With zero or several matches the localized text is left in
        /// place.
        /// </summary>
        private void UnstranslateProperties(LabelTemplate template, ResourceManager manager, string currentCulture)
        {
            foreach (var key in template.PropertiesNeedingTranslation)
            {
                if (template.Properties.ContainsKey(key))
                {
                    var resources = manager.GetResourceSet(new CultureInfo(currentCulture), true, true);
                    var propVal = template.Properties[key];
                    var matches = resources.Cast<DictionaryEntry>().Where(de => de.Value.Equals(propVal)).ToList();
                    if (matches.Count == 1)
                    {
                        var matched = matches.First();
                        template.Properties[key] = matched.Key.ToString();
                        AddToResources(template, matched.Key.ToString(), manager);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike properties, a text object takes the first matching key even when several resource
        /// entries share the same text.
        /// </summary>
        private void UnstranslateLabelObjects(LabelTemplate template, ResourceManager manager, string currentCulture)
        {
            if (template.Labels != null && template.Labels.Count > 0)
            {
                var resources = manager.GetResourceSet(new CultureInfo(currentCulture), true, true);
                foreach (Label label in template.Labels)
                {
                    foreach (TextObject lblObject in label.LabelObjects.OfType<TextObject>())
                    {
                        var currentVal = lblObject.StyledText.String;
                        var matches = resources.Cast<DictionaryEntry>().Where(de => de.Value.Equals(currentVal)).ToList();
                        if (matches.Any())
                        {
                            // The new styled text is a single run: the colour is blended from
                            // foreground and background using the first element's hue scale, and
                            // any per-run formatting in later elements is not carried over.
                            int HueScale = lblObject.StyledText.Elements.First().Attributes.HueScale;
                            var blendedColor = Tools.BlendWithColor(lblObject.ForegroundColor, lblObject.BackgroundColor, HueScale);
                            var key = matches.First().Key;
                            lblObject.StyledText = new StyledText(key.ToString(), new TextStyle(lblObject.StyledText.FontInfo, blendedColor, HueScale), null);
                            AddToResources(template, key.ToString(), manager);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the untranslation: each text object's string is treated as a key in the
        /// template's own resources for the calling thread's UI culture. Text with no entry (null
        /// result) is left unchanged.
        /// </summary>
        protected void TranslateLabelObjects(LabelTemplate template)
        {
            if (template.Labels != null && template.Labels.Count > 0)
            {
                foreach (Label label in template.Labels)
                {
                    foreach (TextObject lblObject in label.LabelObjects.OfType<TextObject>())
                    {
                        var keyVal = lblObject.StyledText.String;
                        var translated = template.Resources.GetResource(Thread.CurrentThread.CurrentUICulture.Name, keyVal);
                        if (translated != null)
                        {
                            int HueScale = lblObject.StyledText.Elements.First().Attributes.HueScale;
                            var blendedColor = Tools.BlendWithColor(lblObject.ForegroundColor, lblObject.BackgroundColor, HueScale);
                            lblObject.StyledText = new StyledText(translated, new TextStyle(lblObject.StyledText.FontInfo, blendedColor, HueScale), null);                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the key's string for every supported culture in the template, so
        /// TranslateLabelObjects can later localize it without the resource manager.
        /// </summary>
        private void AddToResources(LabelTemplate template, string key, ResourceManager manager)
        {
            foreach (var culture in LanguageControlHelpers.SupportedCultures)
            {
                template.Resources.AddResource(culture, key, manager.GetString(key, CultureInfo.GetCultureInfo(culture)));
            }
        }

        /// <summary>
        /// The scale depends on the label width of the available SKU whose label id equals
        /// cassetteName. It stays 128 for ThreePointFive, for widths not listed, or when no SKU
        /// matches. Every image object in the sequence is flagged for BMP conversion at that scale.
        /// </summary>
        protected void ConvertImagetoBMPForRhino(IEnumerable<LabelObject> objects, string cassetteName)
        {
            var current = ConsumableService.AvailableSKUs.FirstOrDefault(c => c.LabelID == cassetteName);
            var scale = 128;
            if (current != null)
                switch (current.LabelWidth)
                {
                    case ELabelWidth.ThreePointFive:
                        break;

                    case ELabelWidth.SixPointSix:
                        scale = 64;
                        break;

                    case ELabelWidth.OneHalf:
                        scale = 96;
                        break;

                    case ELabelWidth.ThreeEighths:
                        // Three-eighths labels get 48 when the tape width is at least 512 and 32
                        // otherwise.
                        scale = current.TapeWidth >= 512 ? 48 : 32;
                        break;

                    case ELabelWidth.W6:
                        scale = 32;
                        break;
                }

            foreach (var img in objects
                .Where(o => o as ImageObject != null))
            {
                ((ImageObject)img).IsConvertToBMPRequired = true;
                ((ImageObject)img).PrefferedScaleToBMP = scale;
            }
        }

        /// <summary>
        /// A null selectedRows means every row. The loop runs from the smallest selected index to
        /// the largest, capped at the last row, and skips indexes not in the list. Example: rows
        /// [5, 2] with 4 data rows gives max = min(5, 3) = 3 and min = 2; the loop visits 2 and 3,
        /// and only 2 is selected, so one file "Job_row2" is written.
        /// </summary>
        protected List<FileInfo> GenerateMultiLabelFromDataRow(JobFile jobFile, string tempFileFullPath, List<int> selectedRows)
        {
            List<FileInfo> toReturn = new List<FileInfo>();
            int rowCount = jobFile.DataTable.Rows.Count;
            string tempFileName = Path.GetFileNameWithoutExtension(tempFileFullPath);
            string extension = Path.GetExtension(tempFileFullPath);
            string path = tempFileFullPath.Substring(0, tempFileFullPath.IndexOf(tempFileName));

            if (selectedRows == null)
            {
                selectedRows = new List<int>();
                for (int j = 0; j < rowCount; j++)
                {
                    selectedRows.Add(j);
                }
            }

            // An empty selectedRows list makes Max throw, so callers must pass null or at least
            // one index.
            int max = Math.Min(selectedRows.Max(), jobFile.DataTable.Rows.Count - 1);
            int min = selectedRows.Min();

            DataMappingListCollection defaultMapping = (DataMappingListCollection)jobFile.DataMappings.Clone();
            for (int i = min; i <= max; i++)
            {
                if (!selectedRows.Contains(i))
                    continue;
                var row = jobFile.DataTable.Rows[i];
                var rowMapping = (DataMappingListCollection)defaultMapping.Clone();
                foreach (var mapping in rowMapping)
                {
                    // Field items are enumerated from a clone of the mapping, so mapping.Items can
                    // have items added and removed inside the inner loop.
                    var fieldMappings = ((DataMapping)mapping.Clone()).Items.Where(i => i.GetType() == typeof(DataMappingFieldItem));
                    foreach (var field in fieldMappings)
                    {
                        var fieldItem = (DataMappingFieldItem)field;
                        // First throws if the data row has no column named after the mapped field.
                        var colForField = row.Columns.First(c => c.Name == fieldItem.FieldName);
                        var replacementItem = new DataMappingTextItem(new TextData(new StyledText(
                            row.ObjectValues[colForField.ColumnIndex].ToString(),
                            fieldItem.FieldStyle)));
                        mapping.Items.Add(replacementItem);
                        mapping.Items.Remove(field);
                    }
                }
                // The per-row mappings are swapped in only while that row's file is serialized and
                // are then replaced by the unmodified clone, so the next row starts again from
                // default mappings.
                jobFile.DataMappings = rowMapping;
                var newPath = Path.Combine(path, tempFileName + ROW_SEPERATER + i.ToString() + extension);
                XMLSerializationHelpers.Serialize(newPath, jobFile);
                toReturn.Add(new FileInfo(newPath));
                jobFile.DataMappings = defaultMapping;
            }

            return toReturn;
        }

        protected bool CheckExistingFileWithRows(string fileName)
        {
            bool retVal = false;

            return retVal;
        }

        #endregion Public Methods

        /// <summary>
        /// Runs on the thread that started the worker once DoWork finishes; it is attached to
        /// bgWorker in the constructor.
        /// </summary>
        public abstract void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e);

        /// <summary>
        /// Runs on a thread-pool thread when bgWorker is started, so work that reads UI state must
        /// marshal to the dispatcher, as Untranslate does for the culture name.
        /// </summary>
        public abstract void bgWorker_DoWork(object sender, DoWorkEventArgs e);

        /// <summary>
        /// Backed by the shared help service rather than a field, so every model reading it sees
        /// the same setting.
        /// </summary>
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

        /// <summary>
        /// Reads the printer service's current printer, not the model's CurrentPrinter, so it
        /// reflects any change made before the printer-changed event is handled.
        /// </summary>
        public bool IsCurrentPrinterConnected { get { return PrinterService.CurrentPrinter.IsConnected; } }
    }
}
