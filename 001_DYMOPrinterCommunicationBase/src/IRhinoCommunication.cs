using System;
using DYMO.Printer.Communication.Base.Enums;


namespace DYMO.Printer.Communication.Base.Interfaces
{
	/// <summary>
	/// Serves all Rhino spcific communication requirements
	/// </summary>
    public interface IRhinoCommunication:ICommonCommunication,IPrinterFileSystem,IPrinterStatus
    {

        /// <summary>
        /// Get the library-path of the printer's job-file-library
        /// </summary>
        /// <returns>Path to the job-file-library (on the printer)</returns>
        String GetJobFileLibraryPath();

        /// <summary>
        /// Gets the path to the printer's image-library 
        /// </summary>
        /// <returns>Path to the printer image library</returns>
        String GetImageLibraryPath();

        /// <summary>
        /// Gets the path to the printer's template library
        /// </summary>
        /// <returns>Path to the printer template library</returns>
        String GetTemplateLibraryPath();

        /// <summary>
        /// Executes the feed label action
        /// </summary>
        void FeedForward();


        /// <summary>
        /// Executes the label cut action
        /// </summary>
        void CutLabel();

        /// <summary>
        /// Sets how the printer cuts the tape after a label (no mode: the printer's own setting)
        /// </summary>
        void SetCutterMode(TapeCutMode? mode);
    }
}
