// Stand-in for the WPFCommon library: one choosable action in a dialog (image, title, description, file name, command, access key).
using System.Windows.Input;
using System.Windows.Media;

namespace DYMO.WPFCommon.MVVM
{
    public class ActionItemViewModel : BasePropertyNotify
    {
        public ActionItemViewModel(ImageSource image, string title, string description, string fileName, ICommand command, string accessKey)
        {
            Image = image;
            Title = title;
            Description = description;
            FileName = fileName;
            Command = command;
            AccessKey = accessKey;
        }

        public ImageSource Image { get; }
        public string Title { get; }
        public string Description { get; }
        public string FileName { get; }
        public ICommand Command { get; }
        public string AccessKey { get; }
    }
}
