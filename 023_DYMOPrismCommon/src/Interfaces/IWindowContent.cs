namespace DYMO.Prism.Common.Interfaces
{
	// Content shown in its own window by the user interaction service (no action/cancel buttons).
	public interface IWindowContent
	{
		string Title { get; }
		string LearnMoreLink { get; }
	}
}
