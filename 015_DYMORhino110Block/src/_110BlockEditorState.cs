/*
 * Editor state for a label whose BlockType setting drives the derived layout values
 * NumberOfBlocks, BlockSize, BlockLength and a text angle of 0 or 180 degrees. Setting BlockType
 * first records the previous angle in oldAngleValue. A PropertyChanged handler then re-announces
 * the derived properties so that bound views refresh. Later edits to outline, separators or text
 * rotation clear that recorded angle. The label factory reads all of these values when it lays out
 * the blocks.
 */
using System;
using DYMO.Common;
using DYMO.Labels.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;

namespace DYMO.Rhino._110Block
{
    [Serializable]
    public class _110BlockEditorState : AutoLayoutEditorState, ICloneable
    {
        internal const string BLOCK_TYPE = "BlockType";
        private const int C44BlockCount = 12;
        private const int C55BlockCount = 10;
        private const double C44BlockSize = 32.5;
        private const double C55BlockSize = 39;
        /// <summary>
        /// Angle in effect before the last BlockType change; null means there has been no
        /// block-type change since the last outline, separator or rotation edit.
        /// </summary>
        private double? _oldAngleValue = null;
       
        public _110BlockEditorState()
            : base("110BlockEditor")
        {
            // Make sure that the default behavior is the default.
            Separators = false;
            SymmetricLabel = false;

            // The derived properties have no setters, so a BlockType change must raise their
            // change notifications here for anything bound to them to refresh.
            PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case (BLOCK_TYPE):
                        OnPropertyChanged("angleValue");
                        OnPropertyChanged("BlockLength");
                        OnPropertyChanged("NumberOfBlocks");
                        OnPropertyChanged("BlockSize");
                        break;
                        
                    case "OutlineLabel":
                    case "Separators":
                    case "TextRotation":
                        // Clearing the remembered angle makes later rotation handling treat the
                        // current angle as settled.
                        oldAngleValue = null;
                        break;
                }
            };
        }

        /// <summary>
        /// Runs the default constructor first so the defaults and the change handler exist, then
        /// overwrites the properties with the source's values.
        /// </summary>
        public _110BlockEditorState(EditorState source)
            : this()
        {
            source.CopyPropertiesToOther(this);
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();

            AddProperty(BLOCK_TYPE, EBlockType.Common);
           
        }

        public object Clone()
        {
            // Built through the default constructor so the clone gets its own change handler
            // before the properties are copied in.
            _110BlockEditorState newObject = new _110BlockEditorState();
            this.CopyPropertiesToOther(newObject);
            return newObject;
        }

        public EBlockType BlockType
        {
            get { return GetValue<EBlockType>(BLOCK_TYPE); }
            set {
                // Captures the angle before the change, for example 0 when switching from Common
                // to Inverted, so the factory can tell which way the angle flipped.
                oldAngleValue = this.angleValue;
                SetValue(BLOCK_TYPE, value);
            }
        }

        public double angleValue
        {
            get
            {
                double anVal = 0.0;

                // Only Inverted turns the blocks over; every other type gives 0.
                if (BlockType == EBlockType.Inverted)
                    return 180.0;
                else return anVal;
            }

        }

        public double? oldAngleValue
        {
            get { return _oldAngleValue; }
            set { _oldAngleValue = value; }
        }

        public double BlockLength
        {
            get { return BlockType.GetAssociatedValue(); }
        }

        public double BlockSize
        {
            get
            {
                double blockSize = 0;
                // Any type not listed gives 0. For Inverted, NumberOfBlocks / 2 is integer
                // division (12 / 2 = 6), so each block is BlockLength / 6.
                if (BlockType == EBlockType.Common)
                    blockSize = C44BlockSize;
                else if (BlockType == EBlockType.Inverted)
                    blockSize = BlockLength / (NumberOfBlocks / 2);
                else if (BlockType == EBlockType.Thin)
                    blockSize = C55BlockSize;
                return blockSize;
            }
        }

        public int NumberOfBlocks
        {
            get
            {
                switch (BlockType)
                {
                    case EBlockType.Common: return C44BlockCount;
                    case EBlockType.Inverted: return C44BlockCount;
                    case EBlockType.Thin: return C55BlockCount;
                }
                // Reached only for a BlockType other than these three, in which case the factory
                // lays out no blocks.
                return 0;
            }
        }
    }
}
