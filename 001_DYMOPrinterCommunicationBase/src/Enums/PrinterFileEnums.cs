namespace DYMO.Printer.Communication.Base.Enums
{
    /// <summary>
    /// Kinds of files a printer keeps, each in its own library on the printer
    /// </summary>
    public enum EPrinterFileType
    {
        Label,
        Template,
        Image,
        Update,
        // Other names callers use for the same kinds
        JobFile = Label,
        LAB = Label,
        LabelTemplate = Template,
        bitmap = Image
    }

    /// <summary>
    /// Kind of device a listed file belongs to
    /// </summary>
    public enum EDeviceType
    {
        Standard,
        Rhino6000,
        Printer
    }

    /// <summary>
    /// Whether the printer is taken by another job (for example its file manager)
    /// </summary>
    public enum EBusyStatus
    {
        Ready,
        Busy
    }

    /// <summary>
    /// How the printer cuts the tape after a label
    /// </summary>
    public enum TapeCutMode
    {
        TapeCut,
        LabelBlackMark
    }
}
