/*
 * Empty internal static class that only gives this namespace a type.
 */
namespace DYMO.Prism.Common.DialogServices
{
	internal static class NamespaceMarker
	{
	}
}
