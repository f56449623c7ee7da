namespace DYMO.Rhino.Common.Misc
{
    public class DataValidationResult
    {
        /// <summary>
        /// The shared result for data that passed: valid, nothing to show, auto mapping on.
        /// </summary>
        public static readonly DataValidationResult Default = new DataValidationResult(true, null, null, true, false);

        public DataValidationResult(bool isValid, string caption, string message)
            : this(isValid, caption, message, false, false)
        {
        }

        public DataValidationResult(bool isValid, string caption, string message, bool autoMappingState, bool isWarning)
        {
            IsValid = isValid;
            Caption = caption;
            Message = message;
            AutoMappingState = autoMappingState;
            IsWarning = isWarning;
        }

        public bool IsValid { get; }

        public string Caption { get; }

        public string Message { get; }

        /// <summary>
        /// Whether auto mapping is to be on for the validated data.
        /// </summary>
        public bool AutoMappingState { get; }

        public bool IsWarning { get; }
    }
}
