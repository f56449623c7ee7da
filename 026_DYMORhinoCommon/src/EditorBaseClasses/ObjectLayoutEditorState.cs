/*
 * Extends editor state with a paper orientation and a label length in twips that excludes the
 * consumable's leader and trailer margins. Margins and die-cut status come from the current SKU,
 * read through a lazily resolved ISKUService; die-cut SKUs have no margins and take their default
 * length from the SKU height. LabelLengthWithMargins converts between the stored length and the
 * full length.
 */
using System;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;

namespace DYMO.Rhino.Common.EditorBaseClasses;

public class ObjectLayoutEditorState : EditorState
{
    public const string LABEL_LENGTH = "LabelLength";

    protected IConsumable CurrentSKU => ConsumableService.CurrentSKU;

    /// <summary>
    /// Field initializers run before the base constructor, so this Lazy exists when the base
    /// constructor calls InitializeProperties, which reads CurrentSKU.
    /// </summary>
    readonly Lazy<ISKUService> _consumableService =
        ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();

    private bool _isAutoResize = true;

    public ObjectLayoutEditorState(string editorName) : base(editorName)
    {
        // default orientation of an object is always landscape
        Orientation = DYMO.Common.PaperOrientation.Landscape;
    }

    private ISKUService ConsumableService => _consumableService.Value;

    protected override void InitializeProperties()
    {
        base.InitializeProperties();

        AddProperty<DYMO.Common.PaperOrientation>("Orientation");

        // For continuous labels the default is 2 inches minus the margins, so the full length with
        // margins is 2 inches.
        double defaultLength = DEFAULT_CONTINUOUS_LENGTH - CurrentLeaderTrailerValue();

        if (CurrentSKU.IsDieCut)
        {
            defaultLength = CurrentSKU.Dimensions.Height;
        }

        // CompareTWIPS decides in SetValue whether a new length counts as a change.
        AddProperty("LabelLength", defaultLength, LengthConverters.CompareTWIPS);
    }

    protected double Leader => ConsumableService.CurrentMargin.Left;

    protected double Trailer => ConsumableService.CurrentMargin.Right;

    public double LabelLength
    {
        get { return GetValue<double>("LabelLength"); }
        set { SetValue("LabelLength", value); }
    }

    public double LabelLengthWithMargins
    {
        get { return LabelLength + CurrentLeaderTrailerValue(); }
        set
        {
            double newValue = value - CurrentLeaderTrailerValue();
            // A result below zero is stored as 1 twip; for example, 100 twips requested with 300
            // twips of margins stores 1.
            if (newValue < 0)
            {
                newValue = 1;
            }

            LabelLength = newValue;
        }
    }

    /// <summary>
    /// Returns twips: 0 for die-cut SKUs, twice the leader when SymmetricLabel is on, and otherwise
    /// leader plus trailer, with both margins converted from DIPs.
    /// </summary>
    public double CurrentLeaderTrailerValue()
    {
        if (CurrentSKU.IsDieCut)
        {
            return 0d;
        }
        else
        {
            double value = LengthConverters.DipsToTwips(Leader);
            if (SymmetricLabel)
            {
                value *= 2;
            }
            else
            {
                value += LengthConverters.DipsToTwips(Trailer);
            }

            return value;
        }
    }

    public DYMO.Common.PaperOrientation Orientation
    {
        get { return GetValue<DYMO.Common.PaperOrientation>("Orientation"); }
        set { SetValue("Orientation", value); }
    }

    /// <summary>
    /// Kept in a plain field, not in the property dictionary, so it is neither written to XML nor
    /// compared in EqualWithDetails.
    /// </summary>
    public bool IsAutoResize
    {
        get { return _isAutoResize; }

        set
        {
            _isAutoResize = value;
            OnPropertyChanged("IsAutoResize");
        }
    }

    /// <summary>
    /// ObjectLayoutEditorModel reads this on an orientation change; an override returning false
    /// keeps the mappings.
    /// </summary>
    public virtual bool ClearMappingsOnOrientationChange
    {
        get { return true; }
    }

    public static readonly double MIN_DISTANCE = LengthConverters.ToTWIPS(1.0, MeasureUnits.Inches);
    public static readonly double MAX_DISTANCE = LengthConverters.ToTWIPS(20.0, MeasureUnits.Inches);
    public static readonly double DEFAULT_CONTINUOUS_LENGTH = LengthConverters.ToTWIPS(2.0, MeasureUnits.Inches);
}
