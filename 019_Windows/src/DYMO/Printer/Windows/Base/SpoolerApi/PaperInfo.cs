namespace DYMO.Printer.Windows.Base.SpoolerApi;

/// <summary>
/// One paper size a printer driver offers: its DMPAPER id and name, and its size, offset and
/// printable area in twips (1/1440 inch), as the printer's device context reports them.
/// </summary>
public struct PaperInfo
{
    public ushort Id { get; set; }

    public string Name { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    public int OriginX { get; set; }

    public int OriginY { get; set; }

    public int PrintableWidth { get; set; }

    public int PrintableHeight { get; set; }

    public override string ToString() => $"{Name} ({Id}): {Width}x{Height}";
}
