/*
 * Kinds of undo memento: layout, data, mapping, state and cassette.
 */
namespace DYMO.Rhino.Services.UndoService
{
	public enum EMementoType
	{
		Layout,
		Data,
		Mapping,
		State,
		Cassette
	};
}
