/*
 * Holds the pipe-marking editor settings as named entries in the base class's property store,
 * keyed by the three string constants. Enum settings are stored as their names and parsed back on
 * every read. InitializeProperties seeds the defaults: ASME01, Right flow, and a 0.75-inch
 * diameter in TWIPS. CurrentLabelConfiguration maps the stored enum to one of six configuration
 * objects built lazily in LabelConfigurations. Clone builds a fresh instance and copies the stored
 * values into it, giving the label factory a snapshot to compare against later.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Common;
using DYMO.Rhino.PipeMarking.Configurations;

namespace DYMO.Rhino.PipeMarking
{
    [Serializable]
    public class PipeMarkingEditorState : AutoLayoutEditorState, ICloneable
    {
        public static readonly String LABEL_CONFIGURATION = "LabelConfiguration";
        public static readonly String FLOW_DIRECTION = "FlowDirection";
        public static readonly String PIPE_DIAMETER = "PipeDiameter";

        /// <summary>
        /// The diameter bounds are given in both DIPS and TWIPS; PipeDiameter is seeded in TWIPS,
        /// so the TWIPS pair matches the unit of the stored value.
        /// </summary>
        public static readonly Double MIN_PIPE_DIAMETER_DIPS = LengthConverters.ToDIPS(0.75, MeasureUnits.Inches);
        public static readonly Double MAX_PIPE_DIAMETER_DIPS = LengthConverters.ToDIPS(10, MeasureUnits.Inches);

        public static readonly double MIN_PIPE_DIAMETER_TWIPS = LengthConverters.ToTWIPS(0.75, MeasureUnits.Inches);
        public static readonly double MAX_PIPE_DIAMETER_TWIPS = LengthConverters.ToTWIPS(10, MeasureUnits.Inches);

        /// <summary>
        /// Stays null until LabelConfigurations is first read.
        /// </summary>
        private ObservableCollection<IPipeMarkingConfiguration> _labelConfigurations = null;
        
        
        public ObservableCollection<IPipeMarkingConfiguration> LabelConfigurations
        {
            get
            {
                // The list is built once; later reads return the same instance, so the
                // configuration objects live as long as this state.
                if (_labelConfigurations == null)
                {
                    _labelConfigurations = new ObservableCollection<IPipeMarkingConfiguration>();
                    _labelConfigurations.Add(new ASME01Configuration());
                    _labelConfigurations.Add(new ASME02Configuration());                    
                    _labelConfigurations.Add(new ASME03Configuration());
                    _labelConfigurations.Add(new ASME04Configuration());
                    _labelConfigurations.Add(new Other01Configuration());
                    _labelConfigurations.Add(new Other02Configuration());
                }

                return _labelConfigurations;
            }
        }
              
        public IPipeMarkingConfiguration CurrentLabelConfiguration
        {
            // Returns the first configuration whose Type equals the stored LabelConfiguration, or
            // null if none of the six matches.
            get { return LabelConfigurations.Cast<IPipeMarkingConfiguration>().Where(pipe => pipe.Type == LabelConfiguration).FirstOrDefault(); }
            set
            {                
                // Only the enum is stored, not the object, so the getter finds the object again in
                // the list; value must not be null because its Type is read.
                LabelConfiguration =  value.Type;                
                OnPropertyChanged("CurrentLabelConfiguration");
            }
        }
        
        public EPipeConfiguration LabelConfiguration
        {
            // Enum.Parse throws if the stored text is not a defined EPipeConfiguration name.
            get { return (EPipeConfiguration)Enum.Parse(typeof(EPipeConfiguration), GetValue<string>(LABEL_CONFIGURATION)); }
            set { SetValue(LABEL_CONFIGURATION, value.ToString()); }
        }

        
        public EFlowDirection FlowDirection
        {
            get { return (EFlowDirection)Enum.Parse(typeof(EFlowDirection), GetValue<string>(FLOW_DIRECTION)); }
            set { SetValue(FLOW_DIRECTION, value.ToString()); }
        }

         
        public Double PipeDiameter
        {
            // Holds TWIPS, the unit InitializeProperties uses for the default.
            get { return GetValue<double>(PIPE_DIAMETER); }
            set { SetValue(PIPE_DIAMETER, value); }
        }


        public PipeMarkingEditorState() : base("PipeMarkingEditor") { }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            AddProperty(LABEL_CONFIGURATION, EPipeConfiguration.ASME01.ToString());
            AddProperty(FLOW_DIRECTION, EFlowDirection.Right.ToString());
            AddProperty(PIPE_DIAMETER, LengthConverters.ToTWIPS(0.75, MeasureUnits.Inches), LengthConverters.CompareTWIPS64);   
            
        }
        
        /// <summary>
        /// The new instance first gets constructor defaults, then CopyPropertiesToOther overwrites
        /// them with this state's values.
        /// </summary>
        public object Clone()
        {
            PipeMarkingEditorState newState = new PipeMarkingEditorState();
            CopyPropertiesToOther(newState);

            return newState;          
        }
    }
}
