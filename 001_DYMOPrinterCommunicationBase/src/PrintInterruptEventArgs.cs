/*
 * Carries the cause of a print interrupt and the page number to resume from, as the arguments of
 * PrintInterruptHandler events.
 */
using System;
using DYMO.Printer.Communication.Base.Enums;


namespace DYMO.Printer.Communication.Base.Events
{
    public class PrintInterruptEventArgs : EventArgs
    {
        private EPrintInterruptIssue _printIssue;

        private int _pageNumberToResume;


        /// <summary>
        /// Values go through the public setters unchecked, so any page number, zero or negative
        /// included, is stored as given and handlers can overwrite both.
        /// </summary>
        public PrintInterruptEventArgs(EPrintInterruptIssue printIssue, int pageNumberToResume)
        {
            this.PrintIssue = printIssue;
            this.PageNumberToResume = pageNumberToResume;
        }

        public EPrintInterruptIssue PrintIssue
        {
            set { _printIssue = value; }
            get { return _printIssue; }
        }

        public int PageNumberToResume
        {
            set { _pageNumberToResume = value; }
            get { return _pageNumberToResume; }
        }
    }
}
