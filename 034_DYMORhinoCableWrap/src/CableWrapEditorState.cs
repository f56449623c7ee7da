/*
 * Holds the cable-wrap editor's settings as named properties on an auto-layout editor state: a
 * cable-size choice and a cable diameter stored in twips. Accessors convert the diameter to and
 * from other units. The defaults are x24AWG and the diameter associated with that size, registered
 * in InitializeProperties. Both Clone and the copying constructor fill the new state through
 * CopyPropertiesToOther.
 */
using System;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.WPFCommon;
using DYMO.WPFCommon.HelperClasses;

namespace DYMO.Rhino.CableWrap
{
    [Serializable]
    public class CableWrapEditorState : AutoLayoutEditorState, ICloneable
    {
        /// <summary>
        /// The bounds of 4 mm and 50.8 mm are converted to twips once, and the view model exposes
        /// them as the allowed diameter range.
        /// </summary>
        public static readonly double MIN_CABLE_DIAMETER = LengthConverters.ToTWIPS(4.0, MeasureUnits.Metric);
        public static readonly double MAX_CABLE_DIAMETER = LengthConverters.ToTWIPS(50.8, MeasureUnits.Metric);

        private const string CABLE_TYPE = "CableType";
        private const string CABLE_DIAMETER = "CableDiameter";

        /// <summary>
        /// This flag is passed to SetValue whenever CableDiameter is set. The view model raises it
        /// when the size switches directly between x24AWG and x16AWG, and clears it after it sets a
        /// diameter.
        /// </summary>
        public bool skipComparison;

        public CableWrapEditorState()
            : base("CableWrapEditor")
        {
            SymmetricLabel = false;
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            AddProperty<ECableSize>(CABLE_TYPE, ECableSize.x24AWG);
            // The default diameter is the metric value associated with x24AWG, converted to twips,
            // so the two defaults describe the same cable. Diameter changes are compared with the
            // twips-aware comparer.
            AddProperty<double>(CABLE_DIAMETER, LengthConverters.ToTWIPS(Tools.GetAssociatedValue(ECableSize.x24AWG), MeasureUnits.Metric), LengthConverters.CompareTWIPS);
        }

        public ECableSize CableType
        {
            get { return GetValue<ECableSize>(CABLE_TYPE); }
            set { SetValue<ECableSize>(CABLE_TYPE, value); }
        }

        public double CableDiameter
        {
            get { return GetValue<double>(CABLE_DIAMETER); }
            set { SetValue<double>(CABLE_DIAMETER, value, skipComparison); }
        }

        public double GetCableDiameter(MeasureUnits units)
        {
            return LengthConverters.FromTWIPS(CableDiameter, units);
        }

        public void SetCableDiameter(double value, MeasureUnits units)
        {
            CableDiameter = LengthConverters.ToTWIPS(value, units);
        }

        /// <summary>
        /// Chaining to the default constructor registers every property before the source copies
        /// its values over them.
        /// </summary>
        public CableWrapEditorState(EditorState source)
            : this()
        {
            source.CopyPropertiesToOther(this);
        }

        public object Clone()
        {
            // The new state starts with the defaults, and the copy then overwrites them with this
            // state's values.
            CableWrapEditorState newState = new CableWrapEditorState();
            CopyPropertiesToOther(newState);
            return newState;
        }
    }
}
