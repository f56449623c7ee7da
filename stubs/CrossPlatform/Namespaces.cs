// Stand-in for the maker's cross-platform library: makes the DYMO.CrossPlatform namespaces that callers import exist.
namespace DYMO.CrossPlatform.Services { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Services.ServiceInterfaces { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Services.ServiceImplementations { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Services.ServiceImplementations.LoggerService { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Services.ServiceImplementations.ResourceService { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Services.HelpAccessibilityURLService { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Common.Utilities { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Common.ThreadingHelp { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Common.TelemetryAndTracking { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Common.TelemetryAndTracking.TrackingEvents { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Common.Loc { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Common.LabelSet { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Common.Extensions { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Common.Exceptions { internal static class NamespaceMarker { } }
namespace DYMO.CrossPlatform.Common.DisposeHandling { internal static class NamespaceMarker { } }
