// Stand-in for Prism 4's logger facade (Microsoft.Practices.Prism.Logging).
namespace Microsoft.Practices.Prism.Logging
{
    /// <summary>Category of a logged message.</summary>
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    /// <summary>Priority of a logged message.</summary>
    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    /// <summary>A logger the application hands its messages to.</summary>
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
