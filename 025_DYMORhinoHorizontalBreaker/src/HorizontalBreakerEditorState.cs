/*
 * Holds the serializable editor settings for a horizontal breaker label. It fixes the allowed
 * ranges for breaker count, width and poles, and seeds a default list of five breakers. Its copy
 * operation gives the clone its own breaker list.
 */
namespace DYMO.Rhino.HorizontalBreaker
{
    using DYMO.Common;
    using DYMO.Rhino.Common;
    using DYMO.Rhino.Common.EditorBaseClasses;
    using System;

    [Serializable]
    public class HorizontalBreakerEditorState : BaseBreakerEditorState, ICloneable
    {
        public const int DEFAULT_BREAKER_NUMBER = 5;

        public static readonly int MIN_NUMBER_OF_BREAKERS = 1;
        public static readonly int MAX_NUMBER_OF_BREAKERS = 99;
        public static readonly double MIN_BREAKER_WIDTH = LengthConverters.ToTWIPS(0.25, MeasureUnits.Inches);
        public static readonly double MAX_BREAKER_WIDTH = LengthConverters.ToTWIPS(5, MeasureUnits.Inches);
        public static readonly int MAX_NUMBER_OF_POLES = 4;

        public HorizontalBreakerEditorState() : base("HorizontalBreakerEditor")
        {
            // 990 lies inside the 360 to 7200 twip range set by MIN_BREAKER_WIDTH and
            // MAX_BREAKER_WIDTH, at 1440 twips per inch.
            this.BreakerLength = 990;
        }

        protected override void InitializeProperties()
        {
            this.InitDefaultBreakerList(DEFAULT_BREAKER_NUMBER);
            base.InitializeProperties();
        }

        public object Clone()
        {
            var newInstance = new HorizontalBreakerEditorState();
            this.CopyPropertiesToOther(newInstance);
            this.CreateBreakerList(null);
            // The cast uses as, so a Clone result of another type leaves the copy's BreakerList
            // null.
            newInstance.BreakerList = this.BreakerList.Clone() as DYMO.Rhino.Common.Misc.BreakerList;
            return newInstance;
        }
    }
}
