/*
 * Stores named program settings in an ApplicationSettingsBase store, which by default is the
 * generated Settings.Default, and converts values between the stored form and the type asked for.
 * Reads go through GetValue<T>, which passes the stored value through ConvertTo. Writes look up
 * the property's declared type, convert the value to that type, save the whole store at once and
 * then publish ApplicationSettingChangedEvent with the property name. The event service is
 * resolved lazily, on the first write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Events;

namespace DYMO.Rhino.Main.Services
{
    [DYMOExport(typeof(IApplicationSettings), true)]
    public class ApplicationSettings : IApplicationSettings
    {
        private readonly ApplicationSettingsBase _settings;
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        public ApplicationSettings()
            : this(Properties.Settings.Default)
        {
        }

        /// <summary>
        /// Lets another settings store be passed in; the given store then receives every read,
        /// write and Save of this instance.
        /// </summary>
        internal ApplicationSettings(ApplicationSettingsBase settings)
        {
            _settings = settings;
        }

        public object GetValue(string Property)
        {
            return _settings[Property];
        }

        public string GetStringValue(string Property)
        {
            return GetValue<string>(Property);
        }

        public bool GetBoolValue(string Property)
        {
            return GetValue<bool>(Property);
        }

        public long GetLongValue(string Property)
        {
            return GetValue<long>(Property);
        }

        public void SetValue(string Property, object value)
        {
            // When the name has no declared property, type is null and the value is stored exactly
            // as given, without conversion.
            var type = _settings.Properties[Property]?.PropertyType;
            _settings[Property] = type == null ? value : ConvertTo(value, type);
            // Saving on every call persists each change before any subscriber to the changed event
            // runs.
            _settings.Save();
            _eventAggregator.Value.GetEvent<ApplicationSettingChangedEvent>().Publish(Property);
        }

        public void SetStringValue(string Property, string value)
        {
            SetValue(Property, value);
        }

        public void SetBoolValue(string Property, bool value)
        {
            SetValue(Property, value);
        }

        public IEnumerable<string> GetListOfSettings()
        {
            return _settings.Properties.Cast<SettingsProperty>().Select(p => p.Name).ToList();
        }

        public T GetValue<T>(string Property)
        {
            return (T)ConvertTo(_settings[Property], typeof(T));
        }

        /// <summary>
        /// Examples of the cases, in order: null to bool gives false; "x" to string stays "x"; 5L
        /// to string gives "5"; "" to long gives 0; "42" to long gives 42L; int 2 to an enum gives
        /// that enum's member of value 2; int 3 to long goes through ChangeType and gives 3L.
        /// </summary>
        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                // A null read as a value type becomes that type's default, so the unboxing cast in
                // GetValue<T> gets false or 0 instead of failing on null.
                return value ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            }

            if (type == typeof(string))
            {
                // The invariant culture keeps the text the same on every machine, for example 1.5
                // always becomes "1.5" and never "1,5".
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            if (value is string text)
            {
                if (text.Length == 0)
                {
                    // An empty stored string reads as the type's default (0, false) instead of
                    // being handed to a converter.
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                }

                // The text is parsed with the type's TypeConverter in the invariant culture, so
                // "2.5" reads as a double 2.5 whatever the user's culture is.
                return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
            }

            if (type.IsEnum)
            {
                // Numbers that become enums go through Enum.ToObject, which Convert.ChangeType
                // cannot do.
                return Enum.ToObject(type, value);
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
