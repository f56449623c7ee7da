/*
 * Holds the distribution-panel settings as named properties on top of the auto-layout state. Only
 * the connector count and the group distance (the overall length in TWIPS) are stored. The
 * center-to-center spacing is derived as group distance divided by connectors, and setting the
 * spacing writes back a new group distance. Handlers attached in the constructor keep the derived
 * values consistent. A group-distance change re-announces the spacing and the port image, and a
 * connector change rescales the group distance so the per-port spacing stays as it was.
 */
using DYMO.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using System;
using System.Windows.Media.Imaging;

namespace DYMO.Rhino.DistributionPanel
{
    [Serializable()]
    public class DistPanelEditorState : AutoLayoutEditorState, ICloneable
    {
        #region Constructors

        public DistPanelEditorState() : base("DistributionPanelEditor")
        {
            // Holds the spacing read in PreviewPropertyChanged for a connector change. The
            // PropertyChanged handler multiplies it by the new count. For example, a spacing of
            // 877 with a change from 24 to 12 connectors gives a new GroupDistance of 877 × 12 =
            // 10524, so the per-port spacing is unchanged.
            double c2cCache = 0;
            this.SymmetricLabel = false;
            this.PropertyChanged += (a, e) =>
            {
                if( e.PropertyName == GROUPDISTANCE)
                {
                    base.OnPropertyChanged(C2C_DISTANCE);
                    base.OnPropertyChanged(nameof(ImagePath));
                }
                else if (e.PropertyName == CONNECTORS)
                {
                    base.OnPropertyChanged(nameof(MinGroupSize));
                    base.OnPropertyChanged(nameof(MaxGroupSize));
                    this.GroupDistance = c2cCache * this.NumberOfConnectors;
                }
            };
            this.PreviewPropertyChanged += (a, e) =>
            {
                if (e.PropertyName == CONNECTORS)
                {
                    c2cCache = this.CenterToCenterDistance;
                }
            };
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// The new instance first gets its constructor defaults and handlers. The base then copies
        /// this state's property values over them.
        /// </summary>
        public Object Clone()
        {
            DistPanelEditorState state = new DistPanelEditorState();
            base.CopyPropertiesToOther(state);
            return state;
        }
        public DistPanelEditorState(EditorState source) : this()
        {
            source.CopyPropertiesToOther(this);
        }
        #endregion ICloneable Members

        #region Base Overrides

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            base.AddProperty<int>(DistPanelEditorState.CONNECTORS, 24);
            // This runs after the connector count is added, so NumberOfConnectors already reads 24
            // here. The default group distance is therefore 877 × 24 = 21048, registered with
            // LengthConverters.CompareTWIPS64 as its comparer.
            base.AddProperty<double>(GROUPDISTANCE, 877 * this.NumberOfConnectors, LengthConverters.CompareTWIPS64);
        }
        public static readonly double MIN_C2C_DISTANCE = LengthConverters.ToTWIPS(3.8, MeasureUnits.Metric);
        public static readonly double MAX_C2C_DISTANCE = LengthConverters.ToTWIPS(508, MeasureUnits.Metric);
        #endregion

        #region Properties

        public int NumberOfConnectors
        {
            get { return base.GetValue<int>(DistPanelEditorState.CONNECTORS); }
            set 
            {
                base.SetValue<int>(DistPanelEditorState.CONNECTORS, value);
            }
        }
        public double CenterToCenterDistance
        {
            // With zero connectors this double division yields an infinite or NaN spacing.
            get { return this.GroupDistance / this.NumberOfConnectors; }
            set
            {
                // Writes through GroupDistance; for example, 1000 with 24 connectors stores 24000.
                this.GroupDistance = value * this.NumberOfConnectors;
                OnPropertyChanged(C2C_DISTANCE);
            }
        }
        public double GetCenterToCenterDistance(MeasureUnits units)
        {
            double result = LengthConverters.FromTWIPS(this.CenterToCenterDistance, units);
            return result;
        }
        public void SetCenterToCenterDistance(double value, MeasureUnits units)
        {
            this.CenterToCenterDistance = LengthConverters.ToTWIPS(value, units);
        }
        public double GroupDistance
        {
            get { return base.GetValue<double>(GROUPDISTANCE); }
            set
            {
                base.SetValue<double>(GROUPDISTANCE, value);
            }
        }
        /// <summary>
        /// The per-port spacing limit is converted from TWIPS to DIPs and multiplied by the number
        /// of ports, so both bounds grow with the connector count.
        /// </summary>
        public double MinGroupSize
        {
            get
            {
                return LengthConverters.TwipsToDips(MIN_C2C_DISTANCE) * this.NumberOfConnectors;
            }
        }
        public double MaxGroupSize
        {
            get
            {
                return LengthConverters.TwipsToDips(MAX_C2C_DISTANCE) * this.NumberOfConnectors;
            }
        }

        #region ImagePath-Property

        public const string imageConnector = "pack://application:,,,/DYMO.Rhino.DistributionPanel;component/Resources/Images/distrPanelPort.png";
        public const string imageMiniConnector = "pack://application:,,,/DYMO.Rhino.DistributionPanel;component/Resources/Images/distrPanelPort_small.png";
        public BitmapImage ImagePath
        {
            get
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // Spacings below minC2CDistance, in the same units as CenterToCenterDistance, get
                // the small port image. A new image is built on every read.
                if(this.CenterToCenterDistance < minC2CDistance)
                {
                    image.UriSource = new Uri(imageMiniConnector);
                }
                else
                {
                    image.UriSource = new Uri(imageConnector);
                }

                image.EndInit();
                return image;
            }
        }
        #endregion

        #endregion Properties
        #region Persistent properties statics
        /// <summary>
        /// These are the property keys used with GetValue, SetValue and change notifications.
        /// C2C_DISTANCE names only a derived value, with no stored property behind it.
        /// </summary>
        public static string CONNECTORS = "NumberOfConnectors";
        public static string C2C_DISTANCE = "CenterToCenterDistance";
        public static string GROUPDISTANCE = "GroupDistance";

        public const double minC2CDistance = 500;
        #endregion
    }
}
