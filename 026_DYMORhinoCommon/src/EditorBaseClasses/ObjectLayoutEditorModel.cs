/*
 * Drives an object-layout label editor: it keeps a DimensionChanged handler on whichever label is
 * current, re-maps data and notifies the view when the label or its dimensions change, and
 * rebuilds or updates the label after a cassette or editor-state change. Label swap events are
 * subscribed in PreLabelInitialization and aggregator events in SubscribeToEvents, and
 * UnSubscribeToEvents releases both sets using the stored tickets. MinLabelLength and
 * MaxLabelLength give the allowed label length in twips.
 */
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Events;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.Rhino.Common.EditorBaseClasses;

public class ObjectLayoutEditorModel<T> : BaseLabelEditorModel<T> where T : ObjectLayoutEditorState, new()
{
    /// <summary>
    /// Tokens returned by the Subscribe calls; each one must be passed back to the matching
    /// Unsubscribe.
    /// </summary>
    private object _editorStatePropertyChangedEventTicket;
    private object _labelLayoutChangedEventTicket;
    private object _labelChangedEventTicket;
    private object _labelChangingEventTicket;
    private bool _showCassetteChangeHelpBallon;

    public ObjectLayoutEditorModel()
    {
        // Automatic mapping is switched off here; data is mapped explicitly through MapData in
        // UpdateLabelLayout.
        DataMappingService.AutoMappingOn = false;
    }

    protected override void PreLabelInitialization()
    {
        base.PreLabelInitialization();

        _labelChangingEventTicket = LabelChangingEvent.Subscribe(HandleLabelChanging);
        _labelChangedEventTicket = LabelChangedEvent.Subscribe(HandleLabelChanged);
    }

    protected override void InitializeLabel()
    {
        // Existing mappings are dropped before the base builds the label.
        DataMapping.Clear();
        base.InitializeLabel();

        // Removing before adding keeps exactly one handler attached when InitializeLabel runs
        // again on the same label, for example after a cassette change.
        CurrentLabel.DimensionChanged -= CurrentLabel_DimensionChanged;
        CurrentLabel.DimensionChanged += CurrentLabel_DimensionChanged;
        OnPropertyChanged("CurrentLabel");
    }

    private void HandleLabelChanging(Label oldLabel)
    {
        // Null when no label was current before the change.
        if (oldLabel != null)
        {
            oldLabel.DimensionChanged -= CurrentLabel_DimensionChanged;
        }
    }

    private void HandleLabelChanged(Label label)
    {
        // Attaches to CurrentLabel rather than the passed label, again removing first so a
        // repeated event cannot attach the handler twice.
        CurrentLabel.DimensionChanged -= CurrentLabel_DimensionChanged;
        CurrentLabel.DimensionChanged += CurrentLabel_DimensionChanged;
        UpdateLabelLayout();
    }

    private void CurrentLabel_DimensionChanged(object sender, DimensionChangedEventArgs e)
    {
        // An orientation change rebuilds the label through LabelService, clearing mappings first
        // when the state asks for it; every dimension change then re-maps data.
        if (e.Type is DimensionChangeType.Orientation)
        {
            if (((T)EditorState).ClearMappingsOnOrientationChange)
            {
                DataMapping.Clear();
            }

            LabelService.CreateLabel();
        }

        UpdateLabelLayout();
    }

    protected override void SubscribeToEvents()
    {
        _editorStatePropertyChangedEventTicket =
            EventAggregator.GetEvent<EditorStatePropertyChangedEvent>().Subscribe(
                HandleEditorStatePropertyChangedEvent);
        _labelLayoutChangedEventTicket =
            EventAggregator.GetEvent<LabelLayoutChangedEvent>().Subscribe(HandleLabelLayoutChangedEvent);
        base.SubscribeToEvents();
    }

    protected override void UnSubscribeToEvents()
    {
        LabelChangingEvent.Unsubscribe(_labelChangingEventTicket);
        LabelChangedEvent.Unsubscribe(_labelChangedEventTicket);

        if (LabelService != null)
        {
            LabelService.CurrentLabel.DimensionChanged -= CurrentLabel_DimensionChanged;
        }

        EventAggregator.GetEvent<EditorStatePropertyChangedEvent>()
            .Unsubscribe(_editorStatePropertyChangedEventTicket);
        EventAggregator.GetEvent<LabelLayoutChangedEvent>().Unsubscribe(_labelLayoutChangedEventTicket);
        base.UnSubscribeToEvents();
    }

    protected override void HandleCassetteChanged(IConsumable cassette)
    {
        // A null cassette, or one whose layout type shares no value with the current label type's
        // layout, leaves the label as it is.
        if (cassette == null || !DYMO.Common.EnumExtension.ValueInCommon(LabelTypeService.CurrentLabelType.LabelLayout, cassette.LabelLayoutType))
        {
            return;
        }

        base.HandleCassetteChanged(cassette);

        // check current dimensions - after a cassette change, the current dimensions keep the
        // dimensions of the previous cassette
        DieCutLabelInfo currentLabelInfo = LabelService.CurrentLabel.Info as DieCutLabelInfo;
        // The label is rebuilt when it has no custom paper size or its width differs from the new
        // tape width; otherwise an update is enough.
        if (currentLabelInfo.CustomPaperInfo == null ||
            currentLabelInfo.CustomPaperInfo.Size.Width != ConsumableService.RelatedDZSKU.TapeWidthPixels)
        {
            // A continuous cassette with no custom paper resets the full length to the 2-inch
            // default, so the setter stores 2 inches minus leader and trailer.
            if (currentLabelInfo.CustomPaperInfo == null && !cassette.IsDieCut)
            {
                EditorState.LabelLengthWithMargins = ObjectLayoutEditorState.DEFAULT_CONTINUOUS_LENGTH;
            }

            InitializeLabel();
            ShowCassetteChangeHelpBallon = true; // come here for either diecut or continuous
        }
        else
        {
            LabelService.UpdateLabel();
        }

        UpdateLabelLayout();
    }

    private void HandleLabelLayoutChangedEvent(Label label)
    {
        this.OnPropertyChanged("MinLabelLength");
    }

    private void HandleEditorStatePropertyChangedEvent(EditorStateChanges changes)
    {
        foreach (string changedPropertyName in changes.ChangedProperties)
        {
            // Orientation is passed on to LabelHelper; length and symmetry changes alter the label
            // size and trigger UpdateLabel. Other names are ignored.
            if (changedPropertyName == "Orientation")
            {
                LabelHelper.Orientation = EditorState.Orientation;
            }
            else if (changedPropertyName == "LabelLength")
            {
                UpdateLabel();
            }
            else if (changedPropertyName == "SymmetricLabel")
            {
                UpdateLabel();
            }
        }
    }

    protected void UpdateLabel()
    {
        LabelService.UpdateLabel();
        OnPropertyChanged("CurrentLabel");
    }

    protected override void UpdateLabelLayout()
    {
        // There is nothing to map before the first label exists.
        if (CurrentLabel == null)
        {
            return;
        }

        MapData();
        OnPropertyChanged("CurrentLabel");
    }

    public bool ShowCassetteChangeHelpBallon
    {
        get { return _showCassetteChangeHelpBallon; }

        set
        {
            // Raises PropertyChanged even when the value is unchanged.
            _showCassetteChangeHelpBallon = value;
            OnPropertyChanged("ShowCassetteChangeHelpBallon");
        }
    }

    public bool SymmetricLabel
    {
        get { return EditorState.SymmetricLabel; }

        set
        {
            // Keep BeginBulkEditorStateChanges and EndBulkEditorStateChanges paired around the
            // state change.
            BeginBulkEditorStateChanges();
            EditorState.SymmetricLabel = value;
            OnPropertyChanged("SymmetricLabel");
            EndBulkEditorStateChanges();
        }
    }

    /// <summary>
    /// Length needed to hold every object of a die-cut label, in twips. It takes the largest
    /// bottom-right coordinate of the objects along the label length, Y in portrait and X
    /// otherwise, treats it as DIPs, adds the leader and trailer margins and converts back.
    /// Example: objects ending at X=120 and X=300 in landscape give 300 plus margins. Continuous
    /// labels, and die-cut labels whose objects all end at 0, fall back to MIN_DISTANCE, one inch.
    /// </summary>
    public virtual double MinLabelLength
    {
        get
        {
            double minLength = 0;

            if (LabelService.CurrentLabel is DieCutLabel)
            {
                DieCutLabel label = (DieCutLabel)LabelService.CurrentLabel;

                foreach (DieCutLabel.ObjectInfo objInfo in label.ObjectInfos)
                {
                    double objectLength = 0;
                    if (label.PaperOrientation == DYMO.Common.PaperOrientation.Portrait)
                    {
                        objectLength = objInfo.Bounds.BottomRight.Y;
                    }
                    else
                    {
                        objectLength = objInfo.Bounds.BottomRight.X;
                    }

                    if (minLength < objectLength)
                    {
                        minLength = objectLength;
                    }
                }
            }

            if (minLength == 0)
            {
                // With no object we just use the minimum distance
                minLength = DYMO.Common.LengthConverters.TwipsToDips(ObjectLayoutEditorState.MIN_DISTANCE);
            }
            else
            {
                // Add the margin(s) so the label does not end at the edge of the objects
                minLength += DYMO.Common.LengthConverters.TwipsToDips(EditorState.CurrentLeaderTrailerValue());
            }

            return DYMO.Common.LengthConverters.DipsToTwips(minLength);
        }
    }

    public virtual double MaxLabelLength
    {
        get
        {
            // Setting max at ~20 inches
            return ObjectLayoutEditorState.MAX_DISTANCE;
        }
    }
}
