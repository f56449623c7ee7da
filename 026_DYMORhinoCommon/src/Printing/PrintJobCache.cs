/*
 * Holds one print job's printer, labels, options, parameters, label type and cartridge together
 * with a UTC creation stamp. IsStale reports when that stamp is more than ten minutes old, and
 * Clone builds a new instance from the same references.
 */
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using System;
using System.Collections.Generic;

namespace DYMO.Rhino.Common.Printing
{
  public class PrintJobCache : ICloneable
  {
    #region Constructor
    public PrintJobCache(IDYMOPrinter printer, List<Label> labels, IPrintingOptions printOptionsModel,
        DZPrintParams printParams, ILabelType labeltype, IDZConsumable cartridge, bool isAutoCutSupported)
    {
      Printer = printer;
      Labels = labels;
      PrintParams = printParams;
      PrintOptions = printOptionsModel;
      LabelType = labeltype;
      Cartridge = cartridge;
      IsAutoCutSupported = isAutoCutSupported;
      TimeStamp = DateTime.Now.ToUniversalTime();
    }

    #endregion

    #region Properties
    public bool IsAutoCutSupported { get; set; }

    public IPrintingOptions PrintOptions { get; set; }

    // Cache of LabelObject
    public List<Label> Labels { get; set; }

    //Cache of print parameters
    public DZPrintParams PrintParams { get; set; }

    // Selected Printer
    public IDYMOPrinter Printer { get; set; }

    // Cache journal hit time
    public DateTime TimeStamp { get; set; }

    public ILabelType LabelType { get; set; }

    public IDZConsumable Cartridge { get; set; }

    // Cache stays for 10 Min
    public bool IsStale
    {
      get
      {
        // Example: with a stamp of T, the cache turns stale only once the current UTC ticks exceed
        // T plus ten minutes; exactly T plus ten minutes still counts as fresh.
        DateTime utcNow = DateTime.Now;
        utcNow = utcNow.ToUniversalTime();
        return ((utcNow.Ticks > (TimeStamp.AddMinutes(10).Ticks)));
      }
    }
    #endregion
    #region Public methods

    /// <summary>
    /// Goes through the constructor, so the clone shares the same Labels list and other objects but
    /// gets a new TimeStamp, and starts fresh even if the original was stale.
    /// </summary>
    public object Clone()
    {
      return new PrintJobCache(Printer, Labels, PrintOptions, PrintParams,
                                LabelType, Cartridge, IsAutoCutSupported);
    }

    #endregion

  }
}
