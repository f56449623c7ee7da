using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DYMO.ID.Installer.Bootstrapper.MVVM
{
    /// <summary>
    /// Base of the dialogs' view models: raises PropertyChanged when a property's value changes.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
