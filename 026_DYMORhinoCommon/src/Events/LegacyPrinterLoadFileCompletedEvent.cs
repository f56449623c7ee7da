using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;


namespace DYMO.Rhino.Common.Events
{
    /// <summary>
    /// Invoked when legacy printer memory load is done, whether if it is successful or an error has occured.
    /// </summary>
	public class LegacyPrinterLoadFileCompletedEvent : DYMOEvent<bool>
	{
    }
}
