// Stand-in for the WPFCommon library: base class of view models.
using System;

namespace DYMO.WPFCommon.MVVM.ViewModels
{
    [Serializable]
    public abstract class BaseViewModel : BasePropertyNotify
    {
    }
}

namespace DYMO.WPFCommon.MVVM.Models
{
    [Serializable]
    public abstract class BaseModel : BasePropertyNotify
    {
    }
}
