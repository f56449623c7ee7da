/*
 * Holds one cassette's identity and its fit with groups of label applications. A parameterless
 * constructor is followed by grouped Set calls. Properties have private setters, so these Set
 * methods are the only way to change them. Each call overwrites only its own group, and any group
 * never set keeps false or the enum's default.
 */
using DYMO.Rhino.Common.Enums;

namespace DYMO.Rhino.Common.Cassettes
{
  public class CassetteInfos
  {
    public string ID { get; private set; }

    public CassetteMaterial Material { get; private set; }

    public LabelTypes LabelType { get; private set; }

    public string ImageID { get; private set; }

    public bool Variable { get; private set; }

    public bool Fixed { get; private set; }

    public bool TerminalBlock { get; private set; }

    public bool F110Blocks { get; private set; }

    public bool PatchPanel { get; private set; }

    public bool FacePlates { get; private set; }

    public bool Flag { get; private set; }

    public bool Wrap { get; private set; }

    public bool HST { get; private set; }

    public bool SelfLaminating { get; private set; }

    public bool Module { get; private set; }

    public bool Breaker { get; private set; }

    public bool DistPanel { get; private set; }

    public bool ArcFlash { get; private set; }

    public bool RTK { get; private set; }

    public bool CertAndCal { get; private set; }

    public bool PipeMarking { get; private set; }

    public CassetteInfos()
    {
    }

    /// <summary>
    /// The parameters share the property names, so the this qualification is required. Without it
    /// each assignment would write a parameter to itself and leave the property unchanged.
    /// </summary>
    public void SetCassetteInformation(string ID, CassetteMaterial Material, LabelTypes LabelType, string ImageID)
    {
      this.ID = ID;
      this.Material = Material;
      this.LabelType = LabelType;
      this.ImageID = ImageID;
    }

    public void SetGeneralCompatibility(bool Variable, bool Fixed)
    {
      this.Variable = Variable;
      this.Fixed = Fixed;
    }

    public void SetDataComCompatibility(bool TerminalBlock, bool F110Blocks, bool PatchPanel, bool FacePlates)
    {
      this.TerminalBlock = TerminalBlock;
      this.F110Blocks = F110Blocks;
      this.PatchPanel = PatchPanel;
      this.FacePlates = FacePlates;
    }

    public void SetCableManagementCompatibility(bool Flag, bool Wrap, bool HST, bool SelfLaminating)
    {
      this.Flag = Flag;
      this.Wrap = Wrap;
      this.HST = HST;
      this.SelfLaminating = SelfLaminating;
    }

    public void SetMROCompatibility(bool RTK, bool CertAndCal, bool PipeMarking)
    {
      this.RTK = RTK;
      this.CertAndCal = CertAndCal;
      this.PipeMarking = PipeMarking;
    }

  }
}
