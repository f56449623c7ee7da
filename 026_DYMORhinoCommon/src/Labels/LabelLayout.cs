/*
 * Holds one of three layout kinds (an auto-layout flag, a die-cut label or a continuous label) and
 * round-trips it through XML. The property set most recently decides LayoutType. LayoutType in
 * turn decides what Equals compares, what GetHashCode mixes in and which element WriteXml emits.
 * ReadXml expects a LabelLayout element holding exactly one of the three child elements and sets
 * the matching property.
 */
using System;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.Common.Labels
{
    [Serializable()]
    public class LabelLayout : IXmlSerializable
    {
        private enum ELayoutType
        {
            AutoLayout,
            Continuous,
            DieCut
        };

        /// <summary>
        /// The default is AutoLayout, the enum's first value, so a new instance counts as an auto
        /// layout whose flag is false.
        /// </summary>
        private ELayoutType LayoutType { get; set; }

        private bool _autoLayout = false;
        /// <summary>
        /// Setting any of the three properties switches LayoutType, even if the value is unchanged;
        /// the other fields keep their old values.
        /// </summary>
        public bool AutoLayout
        {
            get
            { return _autoLayout; }
            set
            {
                _autoLayout = value;
                LayoutType = ELayoutType.AutoLayout;
            }
        }

        private DieCutLabel _diecutLabel = null;
        public DieCutLabel DieCutLabel
        {
            get
            { return _diecutLabel; }
            set
            {
                _diecutLabel = value;
                LayoutType = ELayoutType.DieCut;
            }
        }

        private ContinuousLabel _continuousLabel = null;
        public ContinuousLabel ContinuousLabel
        {
            get { return _continuousLabel; }
            set
            {
                _continuousLabel = value;
                LayoutType = ELayoutType.Continuous;
            }
        }

        /// <summary>
        /// Only the active layout is compared; fields left over from an earlier layout kind are
        /// ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            LabelLayout layout = obj as LabelLayout;
            bool equals = false;

            if (layout != null && LayoutType == layout.LayoutType)
            {
                switch (LayoutType)
                {
                    case ELayoutType.AutoLayout:
                        {
                            if (AutoLayout == layout.AutoLayout)
                            {
                                equals = true;
                            }
                            break;
                        }
                    case ELayoutType.Continuous:
                        {
                            if (ContinuousLabel.Equals(layout.ContinuousLabel))
                            {
                                equals = true;
                            }
                            break;
                        }
                    case ELayoutType.DieCut:
                        {
                            if (DieCutLabel.Equals(layout.DieCutLabel))
                            {
                                equals = true;
                            }
                            break;
                        }
                }
            }
            return equals;
        }

        /// <summary>
        /// For the label kinds only the type is hashed, so layouts that Equals treats as equal
        /// always produce the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = (int)LayoutType;
            if (LayoutType == ELayoutType.AutoLayout)
            {
                hash = hash * 31 + AutoLayout.GetHashCode();
            }
            return hash;
        }

        #region IXmlSerializable Members

        private const string LABELLAYOUT = "LabelLayout";
        private const string AUTOLAYOUT = "AutoLayout";
        private const string DIECUTLABEL = "DieCutLabel";
        private const string CONTINUOUS = "ContinuousLabel";

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // The reader must be positioned on the LabelLayout element; this call consumes its
            // start tag.
            reader.ReadStartElement(LABELLAYOUT);

            if (reader.IsStartElement(AUTOLAYOUT))
            {
                // ReadElementContentAsBoolean parses the XML boolean text and moves the reader
                // past the element.
                AutoLayout = reader.ReadElementContentAsBoolean();
            }
            else if (reader.IsStartElement(DIECUTLABEL))
            {
                DieCutLabel = (DieCutLabel)XMLSerializationHelpers.Deserialize<DieCutLabel>(reader);
            }
            else if (reader.IsStartElement(CONTINUOUS))
            {
                ContinuousLabel = (ContinuousLabel)XMLSerializationHelpers.Deserialize<ContinuousLabel>(reader);
            }
            else
            {
                // An unknown child element fails the whole read.
                throw new NotSupportedException();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Only the inner element is written, because the enclosing LabelLayout element comes from
        /// the caller's serializer.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            switch (LayoutType)
            {
                case ELayoutType.AutoLayout:
                    {
                        // Lower-casing turns "True" into "true", the XML boolean form that
                        // ReadElementContentAsBoolean accepts.
                        writer.WriteElementString(AUTOLAYOUT, AutoLayout.ToString().ToLower());
                        break;
                    }
                case ELayoutType.Continuous:
                    {
                        XMLSerializationHelpers.Serialize(writer, ContinuousLabel);
                        break;
                    }
                case ELayoutType.DieCut:
                    {
                        XMLSerializationHelpers.Serialize(writer, DieCutLabel);
                        break;
                    }
            }
        }

        #endregion
    }
}
