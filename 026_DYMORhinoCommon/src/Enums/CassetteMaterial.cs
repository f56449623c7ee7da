/*
 * Materials a cassette can be made of, as stored in CassetteInfos.Material.
 */
namespace DYMO.Rhino.Common.Enums
{
  public enum CassetteMaterial
  {
    FlexNylon,
    PermPoly,
    Vinyl,
    HST,
  }
}
