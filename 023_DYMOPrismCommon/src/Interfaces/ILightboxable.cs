using System.Windows;

namespace DYMO.Prism.Common.Interfaces
{
	//Interface for views that have lightboxable main elements
	public interface ILightboxable
	{
		UIElement LightboxElement { get; }
	}
}
