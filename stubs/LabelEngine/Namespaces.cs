// Stand-in for the maker's label engine: namespaces that callers import (with using directives)
// but take no type from that this stand-in writes.
namespace DYMO.Labels.Runtime { internal static class NamespaceMarker { } }
namespace DYMO.Common.Shapes { internal static class NamespaceMarker { } }
namespace DYMO.Common.DataTypes { internal static class NamespaceMarker { } }
namespace DYMO.DLS.Runtime.PrinterSupport { internal static class NamespaceMarker { } }
namespace DYMO.DLS.Runtime.Objects.GraphicObjects { internal static class NamespaceMarker { } }
namespace DYMO.DLS.Runtime.Exceptions { internal static class NamespaceMarker { } }
