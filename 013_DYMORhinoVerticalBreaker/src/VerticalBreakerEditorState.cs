/*
 * Holds the vertical breaker editor's settings and its list of breakers, along with the fixed
 * limits the view model enforces. On construction the default breaker length is set to one inch.
 * Property initialization adds the default list of five breakers. Clone gives the copy the base
 * properties and its own cloned breaker list.
 */
using System;
using System.Windows;
using DYMO.Common;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Misc;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.VerticalBreaker;
using DYMO.Rhino.VerticalBreaker.Resources.LocalizationResources;

namespace DYMO.Rhino.VerticalBreaker
{
    /// <summary>
    /// Contains the state of the Breaker editor
    /// </summary>
    [Serializable]
    public class VerticalBreakerEditorState : BaseBreakerEditorState, ICloneable
    {
        #region Constants
        public const int DEFAULT_BREAKER_NUMBER = 5;
        public static readonly int MIN_NUMBER_OF_BREAKERS = 1;
        public static readonly int MAX_NUMBER_OF_BREAKERS = 99;
        /// <summary>
        /// The limits are stored in TWIPS, at 1440 per inch. A quarter inch is therefore 360 TWIPS,
        /// and the maximum of five inches on the next line is 7200.
        /// </summary>
        public static readonly double MIN_BREAKER_HEIGHT = LengthConverters.ToTWIPS(0.25, MeasureUnits.Inches);
        public static readonly double MAX_BREAKER_HEIGHT = LengthConverters.ToTWIPS(5, MeasureUnits.Inches);
        public static readonly int MAX_NUMBER_OF_POLES = 3;
        #endregion

        public VerticalBreakerEditorState()
            : base("VerticalBreakerEditor")
        {
            // One inch is 1440 TWIPS, and each single pole in a breaker takes this length.
            BreakerLength = LengthConverters.ToTWIPS(1, MeasureUnits.Inches);
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            // The base properties must be initialized first, and then the list is filled with
            // DEFAULT_BREAKER_NUMBER entries.
            InitDefaultBreakerList(DEFAULT_BREAKER_NUMBER);
        }

        #region ICloneable Members
        public object Clone()
        {
            // Builds a new state that base property values are copied into. The copy then gets its
            // own cloned breaker list, so later edits to either list do not affect the other.
            VerticalBreakerEditorState result = new VerticalBreakerEditorState();

            CopyPropertiesToOther(result);
            CreateBreakerList(null);
            result.BreakerList = BreakerList.Clone() as BreakerList;

            return result;
        }
        #endregion
    }
}
