/*
 * A model type that adds no members to BaseModel.
 */
using DYMO.WPFCommon.MVVM.Models;

namespace DYMO.Rhino.Main.Models.HomePage
{
    public class PrintSettingsModel : BaseModel
    {
    }
}
