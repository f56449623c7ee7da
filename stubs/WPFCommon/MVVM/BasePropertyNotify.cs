// Stand-in for the WPFCommon library: base class that raises INotifyPropertyChanged (no WPF types).
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DYMO.WPFCommon.MVVM
{
    [Serializable]
    public abstract class BasePropertyNotify : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(GetPropertyName(property));
        }

        internal static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var body = property.Body as MemberExpression
                       ?? (property.Body as UnaryExpression)?.Operand as MemberExpression;
            if (body == null)
            {
                throw new ArgumentException("The expression does not name a property.", nameof(property));
            }
            return body.Member.Name;
        }
    }
}
