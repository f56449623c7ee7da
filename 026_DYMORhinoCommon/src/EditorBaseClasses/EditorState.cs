/*
 * Holds an editor's settings as a name-keyed dictionary of typed property holders, read and
 * written through GetValue and SetValue. A setter that changes a value raises
 * PreviewPropertyChanged while the old value is still stored, then PropertyChanged after the new
 * one is stored. Subclasses register their properties in InitializeProperties, which the named
 * constructor calls; the parameterless constructor leaves the dictionary empty so ReadXml can fill
 * it. XML output is the editor name followed by one Property element per serializable holder, and
 * ReadXml rebuilds holders typed by each element's Type attribute. Equality compares the name and
 * then each property of this state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Common.EditorBaseClasses;

[Serializable]
public class EditorState : BasePropertyNotify, IXmlSerializable
{
    /// <summary>
    /// Dictionary keys for the Orientation and SymmetricLabel properties, usable with GetValue,
    /// SetValue and ResetValue.
    /// </summary>
    public const string ORIENTATION = "Orientation";
    public const string SYMMETRICLABEL = "SymmetricLabel";

    /// <summary>
    /// Raised just before a stored value changes, so handlers can still read the old value through
    /// GetValue.
    /// </summary>
    public event PropertyChangedEventHandler PreviewPropertyChanged;

    /// <summary>
    /// Keyed by property name; Dictionary.Add rejects a second holder with the same name, so each
    /// name maps to exactly one typed holder.
    /// </summary>
    private Dictionary<string, IEditorProperty> _properties = new Dictionary<string, IEditorProperty>();

    public EditorState(string editorName)
    {
        EditorName = editorName;
        // InitializeProperties is virtual and called from here, so overrides run before the body
        // of any derived constructor.
        InitializeProperties();
    }

    public EditorState()
    {
    }

    public virtual void UnsubscibeFromEvents()
    {
    }

    protected void OnPreviewPropertyChanged(string propertyName)
    {
        PreviewPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public string EditorName { get; set; }

    /// <summary>
    /// True for any name registered in the dictionary, whether it was added by
    /// InitializeProperties, AddProperty or ReadXml.
    /// </summary>
    public bool IsCoreProperty(string propertyName)
    {
        return _properties.ContainsKey(propertyName);
    }

    protected virtual void InitializeProperties()
    {
        AddProperty("SymmetricLabel", true);
    }

    public bool SymmetricLabel
    {
        get { return GetValue<bool>("SymmetricLabel"); }
        set { SetValue("SymmetricLabel", value); }
    }

    protected void SetSymmetricLabel(bool value)
    {
        SetValue("SymmetricLabel", value);
    }

    private void AddProperty(IEditorProperty property)
    {
        _properties.Add(property.PropertyName, property);
    }

    /// <summary>
    /// The holder gets the default comparer (Equals on the values) and is serializable; a duplicate
    /// name throws from Dictionary.Add.
    /// </summary>
    public void AddProperty<T>(string propertyName, T propertyValue)
    {
        EditorProperty<T> property = new EditorProperty<T>(propertyName);
        property.PropertyValue = propertyValue;
        AddProperty(property);
    }

    /// <summary>
    /// Pass false to keep the property out of WriteXml output while it is still stored and still
    /// compared in EqualWithDetails.
    /// </summary>
    protected void AddProperty<T>(string propertyName, T propertyValue, bool serializable)
    {
        EditorProperty<T> property = new EditorProperty<T>(propertyName);
        property.PropertyValue = propertyValue;
        property.Serializable = serializable;
        AddProperty(property);
    }

    /// <summary>
    /// The comparer returns true when two values count as the same; SetValue then stores nothing
    /// and raises no events.
    /// </summary>
    protected void AddProperty<T>(string propertyName, T propertyValue, Func<T, T, bool> comparer)
    {
        EditorProperty<T> property = new EditorProperty<T>(propertyName, propertyValue, comparer);
        AddProperty(property);
    }

    /// <summary>
    /// Leaves the value at default(T), for example 0 for a number.
    /// </summary>
    protected void AddProperty<T>(string propertyName)
    {
        EditorProperty<T> property = new EditorProperty<T>(propertyName);
        AddProperty(property);
    }

    /// <summary>
    /// T must be the exact registered type: a mismatch throws InvalidCastException from the cast,
    /// and an unknown name becomes ArgumentException. When the comparer says the values match,
    /// nothing is stored or raised, so setting 2.0 on a property that already holds 2.0 is silent.
    /// </summary>
    protected void SetValue<T>(string propertyName, T value)
    {
        using (new WaitCursor())
        {
            try
            {
                EditorProperty<T> editorProperty = (EditorProperty<T>)_properties[propertyName];
                if (!editorProperty.Compare(value, editorProperty.PropertyValue))
                {
                    OnPreviewPropertyChanged(propertyName);
                    editorProperty.PropertyValue = value;
                    OnPropertyChanged(propertyName);
                }
            }
            catch (KeyNotFoundException)
            {
                throw new ArgumentException("The key:" + propertyName + " was not found in the dictionary");
            }
        }
    }

    /// <summary>
    /// Same as the SetValue above, except that skipComparison=true always stores the value and
    /// raises both events, even when it equals the stored one.
    /// </summary>
    protected void SetValue<T>(string propertyName, T value, bool skipComparison)
    {
        using (new WaitCursor())
        {
            try
            {
                EditorProperty<T> editorProperty = (EditorProperty<T>)_properties[propertyName];
                if (skipComparison || !editorProperty.Compare(value, editorProperty.PropertyValue))
                {
                    OnPreviewPropertyChanged(propertyName);
                    editorProperty.PropertyValue = value;
                    OnPropertyChanged(propertyName);
                }
            }
            catch (KeyNotFoundException)
            {
                throw new ArgumentException("The key:" + propertyName + " was not found in the dictionary");
            }
        }
    }

    /// <summary>
    /// As in SetValue, T must equal the registered type; asking for int on a double property throws
    /// InvalidCastException.
    /// </summary>
    public T GetValue<T>(string propertyName)
    {
        try
        {
            EditorProperty<T> property = (EditorProperty<T>)_properties[propertyName];
            return ((EditorProperty<T>)property).PropertyValue;
        }
        catch (KeyNotFoundException)
        {
            throw new ArgumentException("The key:" + propertyName + " was not found in the dictionary");
        }
    }

    /// <summary>
    /// Copies one value from source through the untyped Value setter, so the source value only
    /// needs to be convertible to this holder's type. A name missing in either state throws
    /// KeyNotFoundException here, not ArgumentException, and both events fire even when the value
    /// is unchanged.
    /// </summary>
    public virtual void ResetValue(string propertyName, EditorState source)
    {
        IEditorProperty property = _properties[propertyName];
        OnPreviewPropertyChanged(propertyName);
        property.Value = source._properties[propertyName].Value;
        OnPropertyChanged(propertyName);
    }

    public virtual bool IsSuppressEventsOnReplace()
    {
        return false;
    }

    public XmlSchema GetSchema()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Expects an EditorState element holding EditorName first, then Property elements up to the
    /// closing tag. Each parsed holder is added, so reading into a state built with the named
    /// constructor throws on the first name it already holds.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
        reader.ReadStartElement("EditorState");

        EditorName = reader.ReadElementString("EditorName");
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // ParseXml is static and picks the holder type from the parsed value, so the int type
            // argument here does not affect the result.
            AddProperty(EditorProperty<int>.ParseXml(reader));
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// The surrounding EditorState element is not written here; holders marked non-serializable
    /// write nothing at all.
    /// </summary>
    public virtual void WriteXml(XmlWriter writer)
    {
        writer.WriteElementString("EditorName", EditorName);

        foreach (IEditorProperty ep in _properties.Values)
        {
            (ep as IXmlSerializable)?.WriteXml(writer);
        }
    }


    public override bool Equals(object obj)
    {
        return obj is EditorState other && EqualWithDetails(other, out _);
    }

    /// <summary>
    /// A different EditorName returns false with an empty list. Otherwise every name of this state
    /// that is missing in other or holds an unequal value is listed; names that only other has are
    /// not checked. Example: this {A=1,B=2} against other {A=1,B=3,C=0} gives false and [B].
    /// </summary>
    public bool EqualWithDetails(EditorState other, out List<string> changedProperties)
    {
        changedProperties = new List<string>();
        bool equals = EditorName == other.EditorName;

        if (!equals)
        {
            return false;
        }

        foreach (string propName in _properties.Keys.Where(propName =>
                     !other._properties.TryGetValue(propName, out IEditorProperty otherProperty) ||
                     !_properties[propName].Equals(otherProperty)))
        {
            equals = false;
            changedProperties.Add(propName);
        }

        return equals;
    }

    public List<string> GetPropertyNames()
    {
        return _properties.Keys.ToList();
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// When both states share EditorName and other has more properties, the holders missing here
    /// are first cloned from other. Every value of this state is then written into other, so other
    /// must hold every name this state has or KeyNotFoundException is thrown. Values go through the
    /// untyped setter and raise no change events on other.
    /// </summary>
    public void CopyPropertiesToOther(EditorState other)
    {
        if ((EditorName == other.EditorName) && (other._properties.Count > _properties.Count))
        {
            foreach (KeyValuePair<string, IEditorProperty> prop in other._properties)
            {
                if (!_properties.ContainsKey(prop.Key))
                {
                    _properties.Add(prop.Key, (IEditorProperty)((ICloneable)other._properties[prop.Key]).Clone());
                }
            }
        }

        foreach (string propName in _properties.Keys)
        {
            other._properties[propName].Value = _properties[propName].Value;
        }
    }

    /// <summary>
    /// Raises PropertyChanged only, with no preview event, once for each listed name in list order.
    /// </summary>
    public virtual void FireChangedEvents(List<string> changedPropertyNames)
    {
        foreach (string propertyName in changedPropertyNames)
        {
            OnPropertyChanged(propertyName);
        }
    }


    /// <summary>
    /// Typed holder for one property value, with a comparer, a serializable flag, and untyped
    /// access for copying and XML.
    /// </summary>
    private class EditorProperty<T> : IEditorProperty, IXmlSerializable, ICloneable
    {
        /// <summary>
        /// Element and attribute names shared by WriteXml and ParseXml; changing one breaks reading
        /// files written with the other.
        /// </summary>
        private static string PROPERTY = "Property";
        private static string NAME = "Name";
        private static string TYPE = "Type";
        private static string VALUE = "Value";
        private T _value;

        public bool Serializable { get; set; } = true;

        public EditorProperty(string name)
        {
            PropertyName = name;
            // The default comparer calls Equals on the new value.
            Compare = DefaultCompare;
        }

        public EditorProperty(string name, T value)
            : this(name, value, true)
        {
        }

        public EditorProperty(string name, T value, bool serializable)
        {
            PropertyName = name;
            PropertyValue = value;
            Compare = DefaultCompare;
            Serializable = serializable;
        }

        /// <summary>
        /// Serializable keeps its initializer value, true.
        /// </summary>
        public EditorProperty(string name, T value, Func<T, T, bool> compare)
        {
            PropertyName = name;
            PropertyValue = value;
            Compare = compare;
        }

        public string PropertyName { get; set; }

        public T PropertyValue
        {
            get { return _value; }
            set { _value = value; }
        }

        public Type PropertyType
        {
            get { return typeof(T); }
        }

        public Func<T, T, bool> Compare { get; set; }

        protected static bool DefaultCompare(T a, T b)
        {
            return a.Equals(b);
        }

        /// <summary>
        /// Untyped access used by ResetValue and CopyPropertiesToOther. A value of exactly type T
        /// is stored as is; otherwise a string sets an enum by member name, and an IConvertible is
        /// converted with invariant culture, so an int 3 stored into a double holder becomes 3.0.
        /// Anything else throws ArgumentException.
        /// </summary>
        public object Value
        {
            get { return _value; }

            set
            {
                if (value.GetType() == typeof(T))
                {
                    _value = (T)value;
                }
                else if (value is string name && typeof(T).IsEnum)
                {
                    // read back from a file, where an enum is written by name
                    _value = (T)Enum.Parse(typeof(T), name);
                }
                else if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)) && !typeof(T).IsEnum)
                {
                    // read back from a file as the kind of number written (integer, float), not the property's own type
                    _value = (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    throw new ArgumentException(
                        $"Cannot set value of {PropertyName} to a type of {value.GetType()}");
                }
            }
        }

        public XmlSchema GetSchema()
        {
            throw new NotImplementedException();
        }

        public void ReadXml(XmlReader reader)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes a Property element with Name, Value from ToString, and Type from the value's
        /// runtime type name mapped through UniversalType.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (!Serializable)
            {
                return;
            }

            writer.WriteStartElement(PROPERTY);
            writer.WriteAttributeString(NAME, PropertyName);
            string anyValues = PropertyValue.ToString();
            // TextRotation is written in a converted form, which ParseXml maps back with the
            // matching helper.
            if (PropertyName == "TextRotation")
            {
                anyValues = TextEditorHelper.getSerializationRotateValue(anyValues);
            }

            writer.WriteAttributeString(VALUE, anyValues);
            writer.WriteAttributeString(TYPE, UniversalType.ToUniversal(PropertyValue.GetType().Name));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads all three attributes before ReadElementString moves past the element, then builds
        /// the value from the Type attribute.
        /// </summary>
        public static IEditorProperty ParseXml(XmlReader reader)
        {
            reader.MoveToAttribute(NAME);
            string name = reader.Value;
            reader.MoveToAttribute(VALUE);
            string stringValue = reader.Value;
            reader.MoveToAttribute(TYPE);
            string type = reader.Value;

            reader.ReadElementString(PROPERTY);
            object value = UniversalType.ValueFromString(type, stringValue);
            // FontSize becomes a double whatever type was written, and a stored 0 becomes 11.0.
            if (name == "FontSize" && double.TryParse(value.ToString(), out double result))
            {
                if (result == 0.0d)
                {
                    value = 11.0d;
                }
                else
                {
                    value = result;
                }
            }
            else if (name == "TextRotation")
            {
                value = TextEditorHelper.getDerializationRotateValue(value);
            }

            // The holder type follows the value's runtime type, and the two-argument constructor
            // makes the holder serializable with the default comparer.
            var genericType = typeof(EditorProperty<>).MakeGenericType(value.GetType());
            return (IEditorProperty)Activator.CreateInstance(genericType, name, value);
        }

        public override bool Equals(object obj)
        {
            if (obj is not EditorProperty<T> ep)
            {
                return false;
            }

            return PropertyName == ep.PropertyName && _value.Equals(ep._value);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The copy shares the comparer delegate and, for reference-type values, the same value
        /// object.
        /// </summary>
        public object Clone()
        {
            return new EditorProperty<T>(PropertyName)
            {
                PropertyValue = PropertyValue,
                Compare = Compare,
                Serializable = Serializable
            };
        }
    }
}
