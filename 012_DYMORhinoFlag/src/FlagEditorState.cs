/*
 * Holds the flag editor's settings, where a flag of equal length sits on each side of the cable's
 * circumference. Cable type, cable diameter and the outline flag are stored as named properties,
 * while the flag length is derived from LabelLengthWithMargins through label length = 2 × flag
 * length + circumference. Setters recompute the label length and raise preview and changed
 * notifications for the values that depend on it.
 */
using DYMO.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using System;

namespace DYMO.Rhino.Flag
{
	/// <summary>
	/// The model of the flag layout
	/// from EditorStateService.CurrentEditorState(FlagEditorState)
	/// </summary>
    [Serializable]
    public class FlagEditorState : ObjectLayoutEditorState, ICloneable
    {
		/// <summary>
		/// Frame with lack of edges
		/// </summary>
        public static String SHOW_OUTLINE = "ShowOutline";

        #region Constants

		/// <summary>
		/// Limits in twips: cable diameter from 4 mm to 50.8 mm, flag length from 11.1 mm to 10
		/// inches.
		/// </summary>
		public static readonly double MIN_CABLE_DIAMETER = LengthConverters.ToTWIPS(4, MeasureUnits.Metric);
		public static readonly double MAX_CABLE_DIAMETER = LengthConverters.ToTWIPS(50.8, MeasureUnits.Metric);

		public static readonly double MIN_FLAGLENGTH = LengthConverters.ToTWIPS(11.1, MeasureUnits.Metric);
		public static readonly double MAX_FLAGLENGTH = LengthConverters.ToTWIPS(10.0, MeasureUnits.Inches);

		private const string CABLE_TYPE = "CableType";
		private const string CABLE_DIAMETER = "CableDiameter";
		private const string CABLE_TYPELIST = "CableTypes";
       
		#endregion

        public FlagEditorState(): base("FlagEditor")
        {
            SymmetricLabel = false;
			// 1.25 inches is 120 DIPS; the setter turns it into 1800 twips and sets the label
			// length to 3600 twips plus the current circumference.
			FlagLengthDIPS = LengthConverters.ToDIPS(1.25, MeasureUnits.Inches);
        }

		public FlagEditorState(EditorState source) : this()
		{
			source.CopyPropertiesToOther(this);
		}

		protected override void InitializeProperties()
		{
            base.InitializeProperties();

			AddProperty<bool>(FlagEditorState.SHOW_OUTLINE);

			AddProperty<ECableSize>(CABLE_TYPE, ECableSize.ThreeEighths);

			// The default diameter is the metric value tied to ECableSize.ThreeEighths, converted
			// to twips and compared with the twips comparer.
			AddProperty<double>(
				CABLE_DIAMETER, LengthConverters.ToTWIPS(Tools.GetAssociatedValue(ECableSize.ThreeEighths), MeasureUnits.Metric),
				LengthConverters.CompareTWIPS);
		}

		public override void ResetValue(string propertyName, EditorState source)
		{
			base.ResetValue(propertyName, source);
			// The source must be a FlagEditorState, because the cast result is dereferenced.
			this.FlagLengthDIPS = (source as FlagEditorState).FlagLengthDIPS;
		}

        /// <summary>
        /// Frame with lack of edges
        /// </summary>
        public bool ShowOutline
        {
            get { return this.GetValue<bool>(SHOW_OUTLINE); }
            set { this.SetValue<bool>(SHOW_OUTLINE, value); }
        }

		public ECableSize CableType
		{
			get
			{
				return this.GetValue<ECableSize>(CABLE_TYPE);
			}
			set
			{
				this.SetValue(CABLE_TYPE, value);

				// Only the cable type is stored, but listeners are also told that LabelLength
				// changed.
				base.OnPreviewPropertyChanged("LabelLength");
				base.OnPropertyChanged("LabelLength");
			}
		}

		public double CableDiameter
		{
			get
			{
				return this.GetValue<double>(CABLE_DIAMETER);
			}
			set
			{
				// Captured before the new diameter is stored, because the flag length is derived
				// from the label length and the old circumference and would shift if read
				// afterwards. Example with leader, trailer and CurrentLeaderTrailerValue at zero:
				// a 4000-twip label with circumference 1000 has flags of 1500; a new circumference
				// of 1500 gives a 4500-twip label and the flags stay 1500.
				double fullFlagLength = NoMarginsFlagLengthTWIPS + base.CurrentLeaderTrailerValue();

				base.OnPreviewPropertyChanged(CABLE_DIAMETER);
				this.SetValue(CABLE_DIAMETER, value);

				SetLabelLength(
					fullFlagLength,
					CableCircumference);

				base.OnPropertyChanged(CABLE_DIAMETER);

				base.OnPreviewPropertyChanged("CableCircumference");
				base.OnPropertyChanged("CableCircumference");
                
				base.OnPreviewPropertyChanged("CableCircumferenceDIPS");
				base.OnPropertyChanged("CableCircumferenceDIPS");
			}
		}

		protected double CableCircumference
		{
			get
			{
				// Circumference in twips: diameter times pi.
				return this.CableDiameter * 3.14159265358979323846;
			}
		}

		public double CableCircumferenceDIPS
		{
			get
			{
				return LengthConverters.TwipsToDips(CableCircumference);
			}
		}

		public double NoMarginsFlagLengthDIPS
		{
			get
			{
				// Goes below zero when Leader plus Trailer exceed the flag length; the label
				// factory clamps it to zero.
				return FlagLengthDIPS - Leader - Trailer;
			}
		}

		public double NoMarginsFlagLengthTWIPS
		{
			get
			{
				return LengthConverters.DipsToTwips(NoMarginsFlagLengthDIPS);
			}
		}

		public double LeftFlagLengthDIPS
		{
			get
			{
				return FlagLengthDIPS - Leader;
			}
		}

		public double RightFlagLengthDIPS
		{
			get
			{
				return FlagLengthDIPS - Trailer;
			}
		}

		public double CenterCableGapLengthDIPS
		{
			get
			{
				//First get - how many twips the grommet occupies in the center of the label
				return CableCircumferenceDIPS +
					//Second get - make the gap between the cable and the rest symmetrical - 
					//add the leader and trailer value
					LengthConverters.TwipsToDips(CurrentLeaderTrailerValue()); 
			}
		}

		public double FlagLengthDIPS
		{
			get
			{
				// Example: a 4800-twip label (320 DIPS) with a 1500-twip circumference (100 DIPS)
				// gives (320 - 100) / 2 = 110 DIPS per flag.
				return
					(LengthConverters.TwipsToDips(LabelLengthWithMargins) - CableCircumferenceDIPS)
					/ 2.0;
			}
			set
			{
				// Inverse of the getter: 110 DIPS becomes 1650 twips, and the label length becomes
				// 3300 twips plus the circumference.
				SetLabelLength(
					LengthConverters.DipsToTwips(value),
					CableCircumference);

				base.OnPreviewPropertyChanged("FlagLengthDIPS");
				base.OnPropertyChanged("FlagLengthDIPS");
			}
		}

		private void SetLabelLength(double fullFlagLength, double cableCircumference)
		{
			LabelLengthWithMargins = fullFlagLength * 2 + cableCircumference;
		}

        public object Clone()
        {
            FlagEditorState fes = new FlagEditorState();
			// The flag length is written first, using the new instance's own diameter;
			// CopyPropertiesToOther then copies the registered properties.
			fes.FlagLengthDIPS = this.FlagLengthDIPS;

            this.CopyPropertiesToOther(fes);
            
            return fes;
        }
    }
}
