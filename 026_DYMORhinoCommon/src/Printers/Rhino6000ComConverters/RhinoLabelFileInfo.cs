/*
 * Holds a label name and a template name as read-only values. The copy constructor copies both
 * fields, and the name-only constructor leaves TemplateName empty.
 */
namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
    public class RhinoLabelFileInfo
    {
        private string _name = "";
        private string _templateName = "";

        public string Name { get { return _name; } }
        public string TemplateName { get { return _templateName; } }

        public RhinoLabelFileInfo(string name)
        {
            _name = name;
        }

        public RhinoLabelFileInfo(RhinoLabelFileInfo li)
        {
            _name = li._name;
            _templateName = li._templateName;
        }
    }
}
