/*
 * Keeps track of the template packs installed beside the executable, the pack for the current
 * label type, and the template chosen from it, and pushes that template into the editor state,
 * label, and data mapping. When the label type changes, AvailableTemplates is set, which can set
 * CurrentTemplate; that runs ApplyTemplate, and both setters publish change events. Cassette
 * changes go through UpdateTemplate, which either re-applies the whole template or only adjusts
 * label length and colors. User defaults are editor states kept in a SaveAsDefaultList that is
 * reloaded from storage after each save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Templates;
using DYMO.Common;
using DYMO.Rhino.Main.Misc;
using DYMO.WPFCommon.DataSourceClasses;
using System.Windows.Media;
using System.Windows.Forms;

namespace DYMO.Rhino.Services.TemplateService
{
    [DYMOServiceExport(typeof(ITemplateService))]
    public class TemplateService : ITemplateService
    {
        /// <summary>
        /// Each collaborator is wrapped in a Lazy from the service locator, so it is resolved on
        /// first use through its private property rather than during construction.
        /// </summary>
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<ILabelService> _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>();
        private readonly Lazy<IEditorStateService> _editorStateService = ServiceLocator.Instance.CreateServiceFromInterface<IEditorStateService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IDataMappingService> _dataMappingService = ServiceLocator.Instance.CreateServiceFromInterface<IDataMappingService>();

        /// <summary>
        /// Backing field for CurrentTemplate; assign through the property so the template is
        /// applied and the change event is published.
        /// </summary>
        private LabelTemplate _currentTemplate;
        /// <summary>
        /// Set by SaveAsDefault so the next SaveAsDefaultList access reloads the list from storage
        /// instead of reusing the cached copy.
        /// </summary>
        private bool _isRecentlySaved = false;
        private object _labelTypeChangedEventTicket;
        /// <summary>
        /// Stays null until a label type change is captured or AvailableTemplates is first read;
        /// the getter uses null as its signal to sync.
        /// </summary>
        private TemplatePack _currentTemplatePack;
        /// <summary>
        /// Re-entrancy guard for the lazy sync in the AvailableTemplates getter.
        /// </summary>
        private bool _isSyncingTemplatePack;

        private SaveAsDefaultList _defaultSaveList;

        public TemplateService()
        {
            // Subscribing here means every later label type change re-selects the pack and,
            // through the setters, the template.
            _labelTypeChangedEventTicket = this.EventAggregator.GetEvent<LabelTypeChangedEvent>()
                .Subscribe(CaptureLabelTypeChanged);

            TemplateChangedEvent = EventAggregator.GetEvent<TemplateChangedEvent>();
            TemplatePackChangedEvent = EventAggregator.GetEvent<TemplatePackChangedEvent>();

            TemplatePacks = new List<ITemplatePack>();
            // Packs are loaded once, from a TemplatePacks folder next to the running executable;
            // packs added later are not picked up until a new instance is built.
            var templatePackDirectory = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "TemplatePacks");
            try
            {
                // Every *.dll in the folder is offered to TemplatePackReader; files for which it
                // returns null are skipped rather than failing the load.
                string[] files = Directory.GetFiles(templatePackDirectory, "*.dll");
                foreach (string file in files)
                {
                    var templatePack = TemplatePackReader.ReadTemplatePack(file);
                    if (templatePack != null)
                    {
                        TemplatePacks.Add(templatePack);
                    }
                }
            }
            catch (DirectoryNotFoundException)
            {
                // A missing folder is created and the pack list stays empty; any other IO error
                // propagates out of the constructor.
                Directory.CreateDirectory(templatePackDirectory);
            }
        }

        public bool AreTemplatesAvailable(ILabelType labelType)
        {
            // Packs are matched to a label type by comparing the pack's LabelType string with the
            // label type's MetadataName, so this and GetTemplates agree on which pack applies.
            return TemplatePacks.Any(lazyPack => lazyPack.LabelType == labelType.MetadataName);
        }

        public ITemplatePack GetTemplates(ILabelType labelType)
        {
            return TemplatePacks.FirstOrDefault(lazyPack => lazyPack.LabelType == labelType.MetadataName);
        }

        public Version GetTemplateVersion(string labelTypeName)
        {
            var pack = TemplatePacks.FirstOrDefault(p => p.LabelType == labelTypeName);
            return pack == null ? null : new Version(pack.Version);
        }

        private IDYMOLogging Logger
        {
            get { return _logger.Value; }
        }

        private IDYMOEventService EventAggregator
        {
            get { return _eventAggregator.Value; }
        }

        private ILabelTypeService LabelTypeService
        {
            get { return _labelTypeService.Value; }
        }

        private ILabelService LabelService
        {
            get { return _labelService.Value; }
        }

        private IEditorStateService EditorStateService
        {
            get { return _editorStateService.Value; }
        }

        private ISKUService CassetteService
        {
            get { return _consumableService.Value; }
        }

        private IDataMappingService DataMappingService
        {
            get { return _dataMappingService.Value; }
        }

        private TemplateChangedEvent TemplateChangedEvent { get; }
        private TemplatePackChangedEvent TemplatePackChangedEvent { get; }

        public List<ITemplatePack> TemplatePacks { get; set; }

        /// <summary>
        /// Handler for LabelTypeChangedEvent, also called by the AvailableTemplates getter. A null
        /// label type leaves the current pack untouched.
        /// </summary>
        private void CaptureLabelTypeChanged(ILabelType labelType)
        {
            if (labelType == null)
            {
                return;
            }

            var availableTemplates = GetTemplates(labelType);
            // With no matching pack, an empty TemplatePack is assigned so the property is
            // non-null. A pack that is not a TemplatePack becomes null through the as-cast, and
            // the setter then clears CurrentTemplate.
            AvailableTemplates = availableTemplates != null ? availableTemplates as TemplatePack : new TemplatePack();
        }

        public ObservableCollection<ITemplatePack> AllTemplates { get; }

        public TemplatePack AvailableTemplates
        {
            get
            {
                // Lazy sync: the first read with no pack selected captures the current label type.
                // The flag stops a nested read during that capture from starting the sync again.
                if (_currentTemplatePack == null && !_isSyncingTemplatePack)
                {
                    _isSyncingTemplatePack = true;
                    try
                    {
                        CaptureLabelTypeChanged(LabelTypeService.CurrentLabelType);
                    }
                    finally
                    {
                        _isSyncingTemplatePack = false;
                    }
                }

                return _currentTemplatePack;
            }
            // Order matters: the new pack is stored first, then the template may be replaced,
            // which publishes TemplateChangedEvent and applies it. TemplatePackChangedEvent is
            // published last, so listeners see the pack change after the template change.
            private set
            {
                _currentTemplatePack = value;
                if (value != null)
                {
                    // The current template is kept only while it belongs to the new pack's label
                    // type; otherwise the pack's default template replaces it and is applied.
                    if (CurrentTemplate == null || CurrentTemplate.LabelType != value.LabelType)
                    {
                        CurrentTemplate = value.GetDefaultTemplate();
                    }
                    Logger.Info("TemplatePack changed to:" + value.DisplayType);
                }
                else
                {
                    CurrentTemplate = null;
                }
                TemplatePackChangedEvent.Publish(value);
            }
        }

        /// <summary>
        /// Reading TemplateFromCurrentLabel throws NotSupportedException for Lot label types, so
        /// saving a default fails for them before anything is added.
        /// </summary>
        public void SaveAsDefault()
        {
            var template = TemplateFromCurrentLabel;

            var labelType = LabelTypeService.CurrentLabelType.MetadataName;

            // The stored default is keyed by the label type's MetadataName and holds only the
            // current editor state.
            SaveAsDefaultList.AddTemplate(labelType, EditorStateService.CurrentEditorState);

            var logEntry = "New default for label type " + labelType + " saved";
            Logger.Info(logEntry);
            _isRecentlySaved = true;
        }

        public void ResetCustomDefaults(ILabelType labelType)
        {
            // Removes the first saved default whose label type matches, and writes the list back
            // only when something was removed.
            if (SaveAsDefaultList.Remove(SaveAsDefaultList.FirstOrDefault(p => p.LabelType == labelType.MetadataName)))
            {
                SaveAsDefaultList.StoreTemplateList(SaveAsDefaultList);
            }
        }

        /// <summary>
        /// Looks up the saved editor state for the current label type in the freshly cached list.
        /// </summary>
        public EditorState SaveAsDefaultItem => SaveAsDefaultList.GetTemplate(LabelTypeService.CurrentLabelType.MetadataName);

        protected SaveAsDefaultList SaveAsDefaultList
        {
            get
            {
                // Reloads when nothing is cached or right after SaveAsDefault, so a default just
                // saved is read back from storage.
                if (_defaultSaveList == null || _isRecentlySaved)
                {
                    _defaultSaveList = SaveAsDefaultList.GetFromStorage();
                    _isRecentlySaved = false;
                }

                return _defaultSaveList;
            }
        }

        public LabelTemplate TemplateFromCurrentLabel
        {
            get
            {
                var currentLabelType = LabelTypeService.CurrentLabelType;
                // Lot templates cannot be built from the current label and raise
                // NotSupportedException.
                if (currentLabelType.TemplateType == ETemplateType.Lot)
                {
                    throw new NotSupportedException();
                }

                var template = new LabelTemplate()
                {
                    TemplateType = currentLabelType.TemplateType,
                    LabelType = currentLabelType.MetadataName,
                    Version = "1.0.0.0",
                    GUID = Guid.NewGuid(),
                    EditorState = EditorStateService.CurrentEditorState
                };
                // Only Layout templates carry the current label; EditorState templates rely on the
                // editor state alone.
                if (template.TemplateType == ETemplateType.Layout)
                {
                    template.Labels.Add(LabelService.CurrentLabel);
                }
                return template;
            }
        }

        public void ApplySetAsDefaultTemplate(EditorState editorState)
        {
            // The saved state goes through the current label type's StateConverter before it
            // replaces the editor state.
            var state = LabelTypeService.CurrentLabelType.StateConverter(editorState);
            EditorStateService.ReplaceEditorState(state);
        }

        public LabelTemplate CurrentTemplate
        {
            get { return _currentTemplate; }
            // Setting a non-null template applies it at once, so assignment has side effects on
            // the editor state and label. Null skips applying, but the change event is still
            // published.
            set
            {
                _currentTemplate = value;
                if (_currentTemplate != null)
                {
                    Logger.Info("Template changed to: " + value.GUID);
                    ApplyTemplate();
                }
                TemplateChangedEvent.Publish(value);
            }
        }

        /// <summary>
        /// Decides how to react to the current SKU. Die-cut SKUs are checked by LabelID, continuous
        /// SKUs by LabelWidth. An unsupported SKU falls back to the pack's default template, which
        /// the CurrentTemplate setter then applies.
        /// </summary>
        public void UpdateTemplate()
        {
            if (CassetteService.CurrentSKU.IsDieCut ?
                     CurrentTemplate.SupportsDieCutCassette(CassetteService.CurrentSKU.LabelID) :
                     CurrentTemplate.SupportsContinuousWidth(CassetteService.CurrentSKU.LabelWidth))
            {
                // When ShouldApply is false, the label already in the editor is kept and only its
                // length and colors follow the new SKU.
                if (ShouldApply())
                {
                    ApplyTemplate();
                }
                else
                {
                    var templateLabel = GetLabelFromCurrentTemplate();

                    // This cast throws InvalidCastException when the current editor state is not a
                    // TemplateObjectLayoutEditorState.
                    var editorState = (TemplateObjectLayoutEditorState)EditorStateService.CurrentEditorState;
                    if (CassetteService.CurrentSKU.IsDieCut)
                    {
                        // Die-cut length is taken directly from the label shape height, while
                        // continuous length below is converted from DIPs to twips.
                        editorState.LabelLength = templateLabel.LabelInfo.GetLabelShapeSize().Height;
                    }
                    else
                    {
                        var labelLength = DYMO.Common.LengthConverters.DipsToTwips(
                            templateLabel.LabelInfo.CustomPaperInfo.Size.Height
                        );

                        editorState.LabelLength = labelLength;
                    }

                    DataMappingService.CurrentDataMapping.UpDateColors(
                        CassetteService.CurrentSKU.Colors.ForegroundColor,
                        CassetteService.CurrentSKU.Colors.BackgroundColor);

                    LabelService.UpdateLabel();
                }
            }
            else
            {
                CurrentTemplate = AvailableTemplates.GetDefaultTemplate();
            }
        }

        /// <summary>
        /// Returns true only for a current DieCutLabel whose paper kind differs from the SKU's.
        /// Example: custom paper (IsCustomPaper true) on a die-cut SKU gives true. For a non-custom
        /// label on a die-cut SKU, it is true only if the label paper or the SKU paper is wider
        /// than it is tall. Any other label type gives false.
        /// </summary>
        private bool ShouldApply()
        {
            var currentLabel = LabelService.CurrentLabel as DieCutLabel;
            if (currentLabel == null)
            {
                return false;
            }

            var should = false;
            if (currentLabel.LabelInfo.IsCustomPaper == CassetteService.CurrentSKU.IsDieCut)
            {
                should = true;
            }
            else if (CassetteService.CurrentSKU.IsDieCut)
            {
                var labelPaperInfo = currentLabel.LabelInfo.PaperInfo;
                var skuPaperInfo = ((DieCutLabelInfo)CassetteService.CurrentSKU.LabelInfo).PaperInfo;

                if (labelPaperInfo.Size.Width > labelPaperInfo.Size.Height ||
                    skuPaperInfo.Size.Width > skuPaperInfo.Size.Height)
                {
                    should = true;
                }
            }

            return should;
        }
        private void ApplyTemplate()
        {
            EditorState actualState;

            // EditorState templates replace the whole editor state through the label type's
            // converter; other templates are applied as a label.
            if (CurrentTemplate.TemplateType == ETemplateType.EditorState)
            {
                actualState = LabelTypeService.CurrentLabelType.StateConverter(CurrentTemplate.EditorState);
                EditorStateService.ReplaceEditorState(actualState, true);
            }
            else
            {
                var toUse = GetLabelFromCurrentTemplate();

                ApplyLabelTemplate(toUse);
            }
        }

        /// <summary>
        /// On a die-cut SKU, picks the non-custom template label whose PaperName equals the SKU's
        /// internal paper name. On a continuous SKU, picks the custom-paper label whose Id equals
        /// that name. If neither matches, a clone of the first label is used; a template with no
        /// labels makes First throw.
        /// </summary>
        private DieCutLabel GetLabelFromCurrentTemplate()
        {
            DieCutLabel toUse;
            if (CassetteService.CurrentSKU.IsDieCut)
            {
                toUse = CurrentTemplate.Labels.Cast<DieCutLabel>().FirstOrDefault(
                    label => !label.LabelInfo.IsCustomPaper && label.LabelInfo.PaperName.Equals(CassetteService.CurrentSKU.InternalPaperInfo.Name)
                );
            }
            else
            {
                toUse = CurrentTemplate.Labels.Cast<DieCutLabel>().FirstOrDefault(
                    label => label.LabelInfo.IsCustomPaper && label.LabelInfo.Id.Equals(CassetteService.CurrentSKU.InternalPaperInfo.Name)
                );
            }

            if (toUse == null)
            {
                toUse = CurrentTemplate.Labels.First().Clone() as DieCutLabel;
            }

            // The selected label is passed through LabelTransformer for the current SKU before it
            // is returned.
            return LabelTransformer.TransformLabel(toUse, CassetteService.CurrentSKU);
        }

        /// <summary>
        /// Recolors the template label for the SKU, builds a new data mapping for fixed texts and
        /// barcodes, then installs a clone as the current label. UpdateColors runs last because
        /// UpdateLabel can reset text styles.
        /// </summary>
        private void ApplyLabelTemplate(DieCutLabel toUse)
        {
            var foregroundColor = CassetteService.CurrentSKU.Colors.ForegroundColor;
            var backgroundColor = CassetteService.CurrentSKU.Colors.BackgroundColor;

            // Initialize the new data mapping
            var newDataMapping = new DataMappingListCollection();
            foreach (LabelObject labelObject in toUse.LabelObjects)
            {
                var textObject = labelObject as TextObject;
                if (textObject != null)
                {
                    StyledText styledText = textObject.TextData.StyledText;
                    // FixedObjectNames is a comma-separated template property split without
                    // trimming, so a name only matches when it is written with no surrounding
                    // spaces.
                    var fixedObjectNames = CurrentTemplate.Properties["FixedObjectNames"]
                        .Split(',');
                    Color colorToApply;
                    // White text stays white on a transparent-background SKU. Otherwise black text
                    // takes the SKU foreground color and every other color takes the SKU
                    // background; for example, black text on a blue-foreground SKU becomes blue.
                    if (backgroundColor == Colors.Transparent &&
                        textObject.ForegroundColor == Colors.White)
                    {
                        colorToApply = Colors.White;
                    }
                    else
                    {
                        colorToApply = textObject.ForegroundColor == Colors.Black ? foregroundColor : backgroundColor;
                    }
                    if (fixedObjectNames.Contains(textObject.Name))
                    {
                        // Fixed texts blend the chosen color with the background using the first
                        // element's hue scale, and reach the label through the data mapping rather
                        // than the object itself.
                        var hueScale = styledText.Elements.First().Attributes.HueScale;
                        var newColor = DYMO.Common.Tools.BlendWithColor(colorToApply, backgroundColor, hueScale);
                        var textStyle = new TextStyle(styledText.FontInfo, newColor, hueScale);
                        textStyle.setFitmode(textObject.DymoTextBlock.FitMode);

                        styledText = new StyledText(styledText.String, textStyle, null);

                        newDataMapping.Add(new DataMapping(textObject.Name, new List<DataMappingItem>
                        {
                            new DataMappingTextItem(new TextData(styledText))
                        }));

                        textObject.ForegroundColor = colorToApply;
                    }
                    else
                    {
                        // Non-fixed texts only get a default style override. Empty texts also get
                        // a size 11 font so text typed later uses a known size.
                        if (!string.IsNullOrEmpty(styledText.String))
                        {
                            var hueScale = styledText.Elements.First().Attributes.HueScale;
                            var textStyle = new TextStyle(styledText.FontInfo, colorToApply, hueScale);

                            textObject.DefaultTextStyleOverride = textStyle;
                            textObject.ForegroundColor = colorToApply;
                        }
                        else
                        {
                            // Reads the hue scale from the first styled element, so an empty text
                            // is still expected to carry one element.
                            var hueScale = styledText.Elements.First().Attributes.HueScale;
                            var textStyle = new TextStyle(
                                new FontInfo(textObject.DefaultTextStyle.FontInfo.FontFamily, 11,
                                    textObject.DefaultTextStyle.FontInfo.CompositStyle, true),
                                colorToApply, hueScale);
                            textObject.DefaultTextStyleOverride = textStyle;
                            textObject.ForegroundColor = colorToApply;
                        }
                    }
                    continue;
                }

                var barcodeObject = labelObject as BarcodeObject;
                if (barcodeObject != null)
                {
                    // Barcodes keep their template text, carried into the new data mapping under
                    // the object's name.
                    var text = barcodeObject.BarcodeText;

                    newDataMapping.Add(new DataMapping(barcodeObject.Name, new List<DataMappingItem>
                    {
                        new DataMappingTextItem(new TextData(text))
                    }));

                    continue;
                }

                var shapeObject = labelObject as ShapeObject;
                if (shapeObject != null)
                {
                    // Shape fills follow the same rule as text: black becomes the SKU foreground,
                    // anything else the SKU background.
                    shapeObject.FillColor = shapeObject.FillColor == Colors.Black ? foregroundColor : backgroundColor;
                    continue;
                }

                var imageObject = labelObject as ImageObject;
                if (imageObject != null)
                {
                    // Images are left uncolored; only their background is cleared.
                    labelObject.BackgroundColor = Colors.Transparent;
                    continue;
                }
            }

            // Replace the data mapping and update objects with the relevant data.
            DataMappingService.ReplaceDataMapping(newDataMapping);

            var editorState = (TemplateObjectLayoutEditorState)EditorStateService.CurrentEditorState;
            // Orientation comes from the template label, not from the SKU.
            editorState.Orientation = toUse.PaperOrientation;

            // Clone the label to avoid modification of the template.
            var clonedLabel = (DieCutLabel)toUse.Clone();
            if (CassetteService.CurrentSKU.IsDieCut)
            {
                // For die-cut SKUs, the clone takes the SKU's paper info so the label matches the
                // loaded cassette.
                clonedLabel.LabelInfo.PaperInfo = CassetteService.CurrentSKU.InternalPaperInfo as DieCutPaperInfo;
            }

            // Replace current label with the one from the template.
            LabelService.CurrentLabel = clonedLabel;

            // Calculate and set length of the editors label.
            if (CassetteService.CurrentSKU.IsDieCut)
            {
                editorState.LabelLength = toUse.LabelInfo.GetLabelShapeSize().Height;
            }
            else
            {
                var labelLength = DYMO.Common.LengthConverters.DipsToTwips(
                    toUse.LabelInfo.CustomPaperInfo.Size.Height
                );

                editorState.LabelLength = labelLength;
            }

            // Update the label.
            LabelService.UpdateLabel();

            // Now that the label has been updated we need to update the colors again.
            UpdateColors();
            // Records which template produced the label by storing its GUID in the editor state.
            editorState.TemplateID = CurrentTemplate.GUID.ToString();
        }

        /// <summary>
        /// Rebuilds each text object's style override from its own font and foreground color.
        /// Because the two-argument TextStyle is used, no hue scale is passed.
        /// </summary>
        public void UpdateColors()
        {
            if (!(LabelService.CurrentLabel is DieCutLabel))
            {
                return;
            }

            foreach (LabelObject labelObject in LabelService.CurrentLabel.LabelObjects)
            {
                var textObject = labelObject as TextObject;
                if (textObject != null)
                {
                    textObject.DefaultTextStyleOverride = new TextStyle(textObject.DefaultTextStyle.FontInfo, textObject.ForegroundColor);
                }
            }
        }

        public void UpdateColorsAfterCassetteChange()
        {
            if (!(LabelService.CurrentLabel is DieCutLabel))
            {
                return;
            }

            // The template label matched to the new SKU serves as the reference for hue scales;
            // with no match the colors are left unchanged.
            var templateLabel = GetLabelFromCurrentTemplate();
            if (templateLabel == null)
            {
                return;
            }

            foreach (LabelObject labelObject in LabelService.CurrentLabel.LabelObjects)
            {
                var textObject = labelObject as TextObject;
                if (textObject != null)
                {
                    // Only empty text objects are recolored here. Texts with content keep the
                    // colors they already have.
                    if (textObject.StyledText.Elements.Any())
                    {
                        continue;
                    }
                    var templateTextObject = templateLabel.LabelObjects.OfType<TextObject>().FirstOrDefault(o => o.Name == textObject.Name);
                    if (templateTextObject != null)
                    {
                        // An empty text takes the SKU foreground blended into the background by
                        // the hue scale of the same-named template object.
                        var hueScale = templateTextObject.StyledText.Elements.First().Attributes.HueScale;
                        textObject.DefaultTextStyleOverride = new TextStyle(textObject.DefaultTextStyle.FontInfo,
                            DYMO.Common.Tools.BlendWithColor(CassetteService.CurrentSKU.Colors.ForegroundColor,
                                CassetteService.CurrentSKU.Colors.BackgroundColor, hueScale), hueScale);
                    }
                }
            }
        }
    }
}
