/*
 * Holds the patch panel's editable settings as named, change-tracked properties with defaults, and
 * derives group values from them. Ports, ports per group, center-to-center distance and group gap
 * live in the base property store, with distances in TWIPS. Group count, excess ports, group
 * distance and its limits are computed on each read. The constructor's handler re-announces these
 * derived values whenever a property they depend on changes, so bindings stay current without
 * stored copies.
 */
using DYMO.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using System;
using System.Windows.Media.Imaging;

namespace DYMO.Rhino.PatchPanel
{
    /// <summary>
    /// Basic resource of Patch Panel labels.
    /// </summary>
    [Serializable]
    public class PatchPanelEditorState : AutoLayoutEditorState, ICloneable
    {
        /// <summary>
        /// Public because the editor model compares changed property keys against it.
        /// </summary>
        public const string PORTS = "NumberOfPorts";
        private const string NUMBER_OF_PORTS_PER_GROUP = "NumberOfPortsPerGroup";
        private const string C2C_DISTANCE = "CenterToCenterDistance";
        private const string GROUPGAP = "GroupGap";
        private const string SINGLELABEL = "SingleLabel";

        public const string imagePort = "pack://application:,,,/DYMO.Rhino.PatchPanel;component/Resources/Images/Port.png";
        public const string imageMiniPort = "pack://application:,,,/DYMO.Rhino.PatchPanel;component/Resources/Images/MiniPort.png";

        /// <summary>
        /// Limits are kept in both TWIPS and DIPS, from 0.15 to 20 inches; the group distance
        /// limits are built from the TWIPS center-to-center values.
        /// </summary>
        public static readonly double MIN_GROUP_GAP = 0.15.ToTWIPS(MeasureUnits.Inches);
        public static readonly double MAX_GROUP_GAP = 20.0.ToTWIPS(MeasureUnits.Inches);

        public static readonly double MIN_GROUP_GAP_DIPS = 0.15.ToDIPS(MeasureUnits.Inches);
        public static readonly double MAX_GROUP_GAP_DIPS = 20.0.ToDIPS(MeasureUnits.Inches);

        public static readonly double MIN_C2C_DISTANCE = 0.15.ToTWIPS(MeasureUnits.Inches);
        public static readonly double MAX_C2C_DISTANCE = 20.0.ToTWIPS(MeasureUnits.Inches);

        /// <summary>
        /// Threshold compared directly against CenterToCenterDistance, which is in TWIPS, to choose
        /// the smaller port image.
        /// </summary>
        public const double minC2CDistance = 700f;

        public PatchPanelEditorState()
            : base ("PatchPanelEditor")
        {
            // A center-to-center change alters the group distance and the image. A change to ports
            // or ports per group alters the group count, excess ports, group distance and its
            // limits.
            this.PropertyChanged += (a, e) =>
            {
                if (e.PropertyName == C2C_DISTANCE)
                {
                    OnPropertyChanged("GroupDistance");
                    OnPropertyChanged("ImagePath");
                }
                else if (e.PropertyName == NUMBER_OF_PORTS_PER_GROUP || e.PropertyName == PORTS)
                {
                    OnPropertyChanged("NumberOfGroups");
                    OnPropertyChanged("MinGroupDistance");
                    OnPropertyChanged("MaxGroupDistance");
                    OnPropertyChanged("NumberOfExcessPorts");
                    OnPropertyChanged("GroupDistance");
                }
            };

            SetSymmetricLabel(false);
        }

        public PatchPanelEditorState(EditorState source)
            : this()
        {
            // Chaining to the default constructor first installs defaults and the notification
            // handler, then the source's values overwrite the defaults.
            source.CopyPropertiesToOther(this);
        }

        /// <summary>
        /// Create all the properties the PatchPanel printer has.
        /// </summary>
        protected override void InitializeProperties()
        {
            base.InitializeProperties();

            // Defaults: 24 ports in groups of 6, center-to-center 877.5 TWIPS, group gap 720 TWIPS
            // (half an inch at 1440 TWIPS per inch) and SingleLabel off.
            AddProperty<int>(PORTS, 24);
            AddProperty<int>(NUMBER_OF_PORTS_PER_GROUP, 6);
            // The comparer treats center-to-center values less than 1 TWIP apart as equal.
            AddProperty<double>(C2C_DISTANCE, 877.5, CompareForC2C);
            AddProperty<double>(GROUPGAP, 720, LengthConverters.CompareTWIPS);
            AddProperty(SINGLELABEL, false);
        }

        private bool CompareForC2C(double d1, double d2)
        {
            return Math.Abs(d1 - d2) < 1.0;
        }

        public int NumberOfPorts
        {
            get { return GetValue<int>(PORTS); }
            set { SetValue<int>(PORTS, value); }
        }

        public bool SingleLabel
        {
            get { return GetValue<bool>(SINGLELABEL); }
            set { SetValue<bool>(SINGLELABEL, value); }
        }

        public int NumberOfGroups
        {
            get
            {
                // Integer division drops leftover ports: 26 ports in groups of 6 gives 4 groups.
                return NumberOfPorts / NumberOfPortsPerGroup;
            }
        }

        public int NumberOfPortsPerGroup
        {
            get { return GetValue<int>(NUMBER_OF_PORTS_PER_GROUP); }
            set { SetValue<int>(NUMBER_OF_PORTS_PER_GROUP, value); }
        }

        public int NumberOfExcessPorts
        {
            get
            {
                // With fewer ports than one group, such as 4 ports in groups of 6, no group exists
                // and no port counts as excess; 26 ports in groups of 6 leaves 2.
                if (NumberOfGroups == 0)
                {
                    return 0;
                }
                return NumberOfPorts % NumberOfPortsPerGroup;
            }
        }

        public double GroupDistance
        {
            get
            {
                // Span of one group: the default 877.5 × 6 gives 5265 TWIPS.
                return CenterToCenterDistance * NumberOfPortsPerGroup;
            }
            set
            {
                // Stored as per-port spacing: setting 6000 with 6 ports per group stores 1000
                // TWIPS.
                CenterToCenterDistance = value / NumberOfPortsPerGroup;
                OnPropertyChanged("GroupDistance");
            }
        }

        public double MinGroupDistance
        {
            get
            {
                // Scales the per-port limits by the group size: with 6 ports per group the range
                // runs from 6 × 0.15 to 6 × 20 inches, in TWIPS.
                return NumberOfPortsPerGroup * MIN_C2C_DISTANCE;
            }
        }
        public double MaxGroupDistance
        {
            get
            {
                return NumberOfPortsPerGroup * MAX_C2C_DISTANCE;
            }
        }

        /// <summary>
        /// Gets the center to center distance value in TWIPS.
        /// </summary>
        public double CenterToCenterDistance
        {
            get { return GetValue<double>(C2C_DISTANCE); }
            set { SetValue(C2C_DISTANCE, value); }
        }

        /// <summary>
        /// Returns the value of center to center distance in given MeasureUnits.
        /// </summary>
        public double GetCenterToCenterDistance(MeasureUnits units)
        {
            var c = CenterToCenterDistance.FromTWIPS(units);
            return c;
        }

        /// <summary>
        /// Sets a new center to center distance in TWIPS after converting given value from given measure units (-> Inch).
        /// </summary>
        public void SetCenterToCenterDistance(double value, MeasureUnits units) 
        { 
            CenterToCenterDistance = value.ToTWIPS(units);
        }

        /// <summary>
        /// Gets the group gap value in TWIPS.
        /// </summary>
        public double GroupGap
        {
            get { return GetValue<double>(GROUPGAP); }
            set { SetValue(GROUPGAP, value); }
        }
        /// <summary>
        /// Returns the value of group gap in given MeasureUnits
        /// </summary>
        public double GetGroupGap(MeasureUnits units)
        {
            return GroupGap.FromTWIPS(units);
        }

        /// <summary>
        /// Sets a new group gap in TWIPS after converting given value from given measure units
        /// </summary>
        public void SetGroupGap(double value, MeasureUnits units)
        {
            GroupGap = value.ToTWIPS(units);
        }

        /// <summary>
        /// Constructs the path of an port image depending on the center to center distance.
        /// </summary>
        public BitmapImage ImagePath
        {
            get
            {
                // A new image is created on each read; BeginInit and EndInit bracket the UriSource
                // assignment so the source is applied once.
                BitmapImage img = new BitmapImage();
                img.BeginInit();
                // Below 700 TWIPS the mini port image is used; the default 877.5 picks the regular
                // one.
                if (CenterToCenterDistance < minC2CDistance)
                {
                    img.UriSource = new Uri(imageMiniPort);
                }
                else
                {
                    img.UriSource = new Uri(imagePort);
                }
                img.EndInit();

                return img;
            }
        }


        /// <summary>
        /// Creates a clone of the PatchPanelEditorState.
        /// </summary>
        public object Clone()
        {
            PatchPanelEditorState ret = new PatchPanelEditorState();

            // Uses the same copy path as the copy constructor, so the clone also gets its own
            // notification handler.
            CopyPropertiesToOther(ret);

            return ret;
        }
    }
}
