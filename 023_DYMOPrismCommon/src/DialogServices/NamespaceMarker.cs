// The dialog view models import this namespace but use none of its types; this keeps the namespace in the assembly.
namespace DYMO.Prism.Common.DialogServices
{
	internal static class NamespaceMarker
	{
	}
}
