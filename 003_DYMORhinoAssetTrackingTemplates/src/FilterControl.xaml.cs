/*
 * Supplies label-width captions in inches or millimeters, depending on the measure-unit setting,
 * which is read on every get. When the control becomes visible it raises notifications for all six
 * captions, so bindings pick up a setting changed while it was hidden. PropertyChanged uses custom
 * accessors that record each handler in a list and in a private delegate.
 */
using DYMO.Common;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Settings;
using Microsoft.Practices.ServiceLocation;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.Rhino.AssetTracking.Templates
{
    public partial class FilterControl : UserControl, INotifyPropertyChanged
    {
       
        private event PropertyChangedEventHandler _propertyChanged = null;
        private List<PropertyChangedEventHandler> _handlers = new List<PropertyChangedEventHandler>();

        private bool IsMetric
        {
            get
            {
                // Any stored unit other than Metric yields the inch captions.
                return ServiceLocator.Current.GetInstance<DYMO.Prism.Common.Interfaces.IApplicationSettings>().GetValue<MeasureUnits>(DYMO.Rhino.Common.Settings.SettingsKeys.MEASURE_UNIT) == MeasureUnits.Metric;
            }
        }

        public string txtThreeEighths
        {
            get
            {
                // Without arguments, string.Format returns the literal unchanged. Metric gives
                // "9mm" and any other unit gives 3/8".
                var us = string.Format("3/8\"");
                if (IsMetric)
                    us = "9mm";
                return us;
            }
        }
        public string txtOneHalf
        {
            get
            {
                var us = string.Format("1/2\"");
                if (IsMetric)
                    us = "12mm";
                return us;
            }
        }
        public string txtThreeQuarters
        {
            get
            {
                var us = string.Format("3/4\"");
                if (IsMetric)
                    us = "19mm";
                return us;
            }
        }
        public string txtOne
        {
            get
            {
                var us = string.Format("1\"");
                if (IsMetric)
                    us = "24mm";
                return us;
            }
        }
        public string txtOneAndAHalf
        {
            get
            {
                var us = string.Format("1.5\"");
                if (IsMetric)
                    us = "41.1mm";
                return us;
            }
        }
        public string txtTwo
        {
            get
            {
                var us = string.Format("2\"");
                if (IsMetric)
                    us = "53.8mm";
                return us;
            }
        }
        public FilterControl()
        {
            this.InitializeComponent();
            this.IsVisibleChanged += FilterControl_IsVisibleChanged;
        }

        void FilterControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only becoming visible triggers the refresh, and hiding the control raises nothing.
            if ((bool)e.NewValue == true)
            {
                OnPropertyChanged("txtThreeEighths");
                OnPropertyChanged("txtThreeQuarters");
                OnPropertyChanged("txtOneHalf");
                OnPropertyChanged("txtOne");
                OnPropertyChanged("txtOneAndAHalf");
                OnPropertyChanged("txtTwo");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks on this instance, so add and remove run one at a time and keep
            // the list and the delegate in step.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _handlers.Add(value);
                _propertyChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _handlers.Remove(value);
                _propertyChanged -= value;
            }
        }

        protected void OnPropertyChanged(string PropertyName)
        {
            // Without subscribers, nothing is raised.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
        }

    }
}
