/*
 * Wraps the status item list passed to PrinterStatusChangedHandler listeners; the reference is
 * stored as given, not copied, and may be null.
 */
using System;
using System.Collections.Generic;


namespace DYMO.Printer.Communication.Base.Events
{
   public  class PrinterStatusEventArgs:EventArgs
    {
       private List<PrinterStatusItem> _statusList;


       public PrinterStatusEventArgs(List<PrinterStatusItem> statuses)
       {
           this.StatusList = statuses;
       }

       public List<PrinterStatusItem> StatusList
       {
           set { _statusList = value; }
           get { return _statusList; }
       }


    }
}
