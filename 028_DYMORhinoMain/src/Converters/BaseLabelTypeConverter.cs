/*
 * Shared base for converters that choose a label type from a file name; subclasses implement both
 * conversion methods and call GetLabelType. The label type service is resolved on first use.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;

namespace DYMO.Rhino.Main.Converters
{
    public abstract class BaseLabelTypeConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);

        protected ILabelType GetLabelType(string fileName)
        {
            // The extension keeps its leading dot: "report.abc" gives ".abc". The match ignores
            // case under the current culture, and the method returns null when no label type
            // matches.
            var extension = Path.GetExtension(fileName);
            var labelType = LabelTypeService.AllLabelTypes.FirstOrDefault(lt => lt.FileExtension.Equals(extension, StringComparison.CurrentCultureIgnoreCase));
            return labelType;
        }

        private ILabelTypeService LabelTypeService => _labelTypeService.Value;
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
    }
}
