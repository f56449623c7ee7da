/*
 * Bindable pair of a breaker number and its pole count. Each setter raises PropertyChanged with
 * its property's name only when the value differs. A binding that writes back the same value
 * therefore raises no event, and the constructor raises none.
 */
using System.ComponentModel;

namespace DYMO.Rhino.Common
{
    public class BreakerDescriptor : INotifyPropertyChanged
    {
        private int _breakerNumber;
        private double _numberOfPoles;

        public BreakerDescriptor(int breakerNumber, double numberOfPoles)
        {
            _breakerNumber = breakerNumber;
            _numberOfPoles = numberOfPoles;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int BreakerNumber
        {
            get { return _breakerNumber; }
            set
            {
                if (_breakerNumber != value)
                {
                    _breakerNumber = value;
                    OnPropertyChanged(nameof(BreakerNumber));
                }
            }
        }

        public double NumberOfPoles
        {
            get { return _numberOfPoles; }
            set
            {
                // Exact double comparison: setting 2.0 over 2.0 raises nothing, while any
                // differing value, however close, does.
                if (_numberOfPoles != value)
                {
                    _numberOfPoles = value;
                    OnPropertyChanged(nameof(NumberOfPoles));
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
