// Stand-in for Prism 4: makes the Prism namespaces that callers import exist (they use no type from these).
namespace Microsoft.Practices.Prism { internal static class NamespaceMarker { } }
namespace Microsoft.Practices.Prism.Commands { internal static class NamespaceMarker { } }
namespace Microsoft.Practices.Prism.ViewModel { internal static class NamespaceMarker { } }
namespace Microsoft.Practices.Prism.Regions { internal static class NamespaceMarker { } }
namespace Prism.Events { internal static class NamespaceMarker { } }
