// Stand-in for the maker's label engine (DYMO.DLS.Runtime): label definitions (which paper a label
// uses, its platform and the outline drawn around it).
using System.Collections.Generic;
using System.Windows;

namespace DYMO.DLS.Runtime
{
    /// <summary>Something the outline of a label is drawn from (in twips).</summary>
    public interface IDrawCommand
    {
        /// <summary>The area the command covers.</summary>
        Rect Bounds { get; }
    }

    /// <summary>A rounded rectangle outline.</summary>
    public class RoundRectangleDrawCommand : IDrawCommand
    {
        public RoundRectangleDrawCommand(double x, double y, double width, double height, double radiusX, double radiusY)
        {
            X = x; Y = y; Width = width; Height = height; RadiusX = radiusX; RadiusY = radiusY;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
        public double RadiusX { get; private set; }
        public double RadiusY { get; private set; }
        public Rect Bounds { get { return new Rect(X, Y, System.Math.Max(0, Width), System.Math.Max(0, Height)); } }
    }

    public abstract class LabelInfo
    {
        protected LabelInfo(string id, string paperName)
        {
            Id = id ?? string.Empty;
            PaperName = paperName ?? string.Empty;
        }

        public string Id { get; set; }
        public string PaperName { get; set; }
        public string Name { get { return Id; } }
        /// <summary>Whether the label is laid out the same from both ends (its leader matches its trailer).</summary>
        public bool SymetricLabel { get; set; }
    }

    public class ContinuousLabelInfo : LabelInfo
    {
        public ContinuousLabelInfo(string id, string paperName, ECassettePlatform cassettePlatform) : base(id, paperName)
        {
            CassettePlatform = cassettePlatform;
        }

        public ECassettePlatform CassettePlatform { get; set; }

        /// <summary>A paper the program set for this label; when null the driver's paper of that name is used.</summary>
        public ContinuousPaperInfo CustomPaperInfo { get; set; }
    }

    public class DieCutLabelInfo : LabelInfo
    {
        private readonly List<IDrawCommand> _drawCommands;

        public DieCutLabelInfo(string id, string paperName, IEnumerable<IDrawCommand> drawCommands) : this(id, paperName, drawCommands, ELabelPlatform.DieCut) { }

        public DieCutLabelInfo(string id, string paperName, IEnumerable<IDrawCommand> drawCommands, ELabelPlatform platform) : base(id, paperName)
        {
            _drawCommands = drawCommands == null ? new List<IDrawCommand>() : new List<IDrawCommand>(drawCommands);
            Platform = platform;
        }

        /// <summary>A label on the given paper (one of a driver's papers, or one the program made).</summary>
        public DieCutLabelInfo(string id, DieCutPaperInfo customPaper, IEnumerable<IDrawCommand> drawCommands)
            : this(id, customPaper == null ? null : customPaper.Name, drawCommands)
        {
            CustomPaperInfo = customPaper;
        }

        public ELabelPlatform Platform { get; set; }

        /// <summary>Whether the label is on a paper the program made (rather than one of a driver's papers).</summary>
        public bool IsCustomPaper { get { return CustomPaperInfo != null && !CustomPaperInfo.IsDriverDefined; } }

        /// <summary>The size of the label's outline: the union of its draw commands (in twips), else its paper's size.</summary>
        public Size GetLabelShapeSize()
        {
            if (_drawCommands.Count > 0)
            {
                var union = Rect.Empty;
                foreach (var command in _drawCommands) union.Union(command.Bounds);
                return union.Size;
            }
            var paper = PaperInfo;
            return paper == null ? Size.Empty : paper.Size;
        }
        public IList<IDrawCommand> DrawCommands { get { return _drawCommands; } }

        /// <summary>A paper the program set for this label; when null the driver's paper of that name is used.</summary>
        public DieCutPaperInfo CustomPaperInfo { get; set; }

        /// <summary>The paper in use: the custom one if set, else the catalogued paper of that name.</summary>
        public DieCutPaperInfo PaperInfo
        {
            get { return _paperInfo ?? CustomPaperInfo ?? VirtualPapers.Instance.FindDieCutPaper(PaperName); }
            set { _paperInfo = value; }
        }
        private DieCutPaperInfo _paperInfo;
    }
}
