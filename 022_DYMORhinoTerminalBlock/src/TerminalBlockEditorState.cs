/*
 * Holds the terminal-block editor's settings: paper orientation, block count and the total group
 * length in twips, from which each block's size is derived rather than stored. Values live in the
 * base class's property store, registered with defaults in InitializeProperties and read or
 * written by name. Two event handlers keep each block's size fixed when the count changes by
 * rewriting the group length. Copies follow one path: build a fresh default instance, then copy
 * the source's properties onto it.
 */
using System;
using System.ComponentModel;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.WPFCommon.CommandsAndCommons;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Enums;

#nullable disable

namespace DYMO.Rhino.TerminalBlock
{
    [Serializable]
    public class TerminalBlockEditorState : AutoLayoutEditorState, ICloneable
    {
        public static readonly int MIN_BLOCKS = 1;
        public static readonly int MAX_BLOCKS = 99;
        /// <summary>
        /// The size limits are converted to twips so they compare directly with GroupDistance and
        /// TerminalBlockSize.
        /// </summary>
        public static readonly double MIN_BLOCK_SIZE = LengthConverters.ToTWIPS(3.8, MeasureUnits.Metric);
        public static readonly double MAX_BLOCK_SIZE = LengthConverters.ToTWIPS(508.0, MeasureUnits.Metric);

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TerminalBlockEditorState() : base("TerminalBlockEditor")
        {
            SetSymmetricLabel(false);

            // Shared by both lambdas below: the first stores the size per block under the old
            // count, the second multiplies it by the new count. For example, 8 blocks over 5760
            // twips gives 720; changing to 10 blocks sets GroupDistance to 7200, so only the group
            // grows.
            double cachedTermBlockSize = 0.0;
            PreviewPropertyChanged += new PropertyChangedEventHandler((o, e) =>
            {
                if (e.PropertyName == nameof(NumberOfBlocks))
                {
                    cachedTermBlockSize = TerminalBlockSize;
                }
            });
            PropertyChanged += new PropertyChangedEventHandler((o, e) =>
            {
                if (e.PropertyName == nameof(NumberOfBlocks))
                {
                    GroupDistance = cachedTermBlockSize * NumberOfBlocks;
                }
            });
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="source">Source object.</param>
        public TerminalBlockEditorState(EditorState source) : this()
        {
            // this() has already registered the handlers and default values, so the source's
            // values overwrite them.
            source.CopyPropertiesToOther(this);
        }

        /// <summary>
        /// Initializes the editor state properties.
        /// </summary>
        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            AddProperty(nameof(Orientation), PaperOrientation.Landscape);
            AddProperty(nameof(NumberOfBlocks), 8);
            // NumberOfBlocks is read after its registration, so the default group is 720 twips
            // times 8 = 5760.
            AddProperty(nameof(GroupDistance), 720.0 * NumberOfBlocks, LengthConverters.CompareTWIPS64);
        }

        #region Properties

        /// <summary>Gets or sets the number of terminal blocks.</summary>
        public int NumberOfBlocks
        {
            get => GetValue<int>(nameof(NumberOfBlocks));
            set => SetValue(nameof(NumberOfBlocks), value);
        }

        /// <summary>Gets or sets the size of each terminal block.</summary>
        public double TerminalBlockSize
        {
            // Derived, not stored: the division is done in double, so 5000 twips over 8 blocks
            // gives 625, and a count of zero would give an infinite or NaN size. The setter scales
            // by the current count and writes only GroupDistance.
            get => GroupDistance / NumberOfBlocks;
            set => GroupDistance = value * NumberOfBlocks;
        }

        /// <summary>Gets or sets the size of a group of terminal blocks.</summary>
        public double GroupDistance
        {
            get => GetValue<double>(nameof(GroupDistance));
            set => SetValue(nameof(GroupDistance), value);
        }

        /// <summary>Gets or sets the orientation of the terminal blocks.</summary>
        public PaperOrientation Orientation
        {
            get => GetValue<PaperOrientation>(nameof(Orientation));
            set => SetValue(nameof(Orientation), value);
        }

        #endregion

        public object Clone()
        {
            var clone = new TerminalBlockEditorState();
            this.CopyPropertiesToOther(clone);
            return clone;
        }
    }
}
