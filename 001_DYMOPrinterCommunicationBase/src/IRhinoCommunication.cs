using System;


namespace DYMO.Printer.Communication.Base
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
    }
}
