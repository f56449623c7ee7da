// Stand-in for the WPFCommon library: the selection of the label editing frame — whole objects (with
// their mappings) or pieces of an object's content.
using System.Collections.ObjectModel;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>A selected label object with its data mapping.</summary>
    public class SelectedObjectInfo
    {
        public SelectedObjectInfo(LabelObject labelObject, DataMapping mapping)
        {
            LabelObject = labelObject;
            Mapping = mapping;
        }

        public LabelObject LabelObject { get; }

        public DataMapping Mapping { get; }
    }

    /// <summary>The label objects selected in the editing frame.</summary>
    public class SelectedObjectInfoCollection : ObservableCollection<SelectedObjectInfo>
    {
    }

    /// <summary>A selected piece of an object's content: a mapping item (field or text) or plain text.</summary>
    public class SelectedTextInfo
    {
        public SelectedTextInfo(object objContent, DataMapping mapping)
        {
            ObjContent = objContent;
            Mapping = mapping;
        }

        public object ObjContent { get; }

        /// <summary>The mapping the content belongs to, if any.</summary>
        public DataMapping Mapping { get; }
    }

    /// <summary>The content selected inside a text object being edited.</summary>
    public class SelectedTextInfoCollection : ObservableCollection<SelectedTextInfo>
    {
    }
}
