// Stand-in for the WPFCommon library: what changed between two sets of data mappings.
using System.Collections.Generic;

namespace DYMO.WPFCommon.DataSourceClasses
{
    public class MappingChanges
    {
        public MappingChanges()
        {
            Changes = new List<DataMapping>();
        }

        /// <summary>Mappings added, removed or altered.</summary>
        public List<DataMapping> Changes { get; private set; }

        public bool AutoMappingChanged { get; set; }

        /// <summary>True when only the auto-mapping switch changed and no mapping did.</summary>
        public bool AutoMappingChangesOnly
        {
            get { return AutoMappingChanged && Changes.Count == 0; }
        }
    }
}
