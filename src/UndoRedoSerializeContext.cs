namespace IXRANEX.Managed
{
	/// <summary>
	/// Context of an undo snapshot: links are stored as object keys.
	/// </summary>
	public class UndoRedoSerializeContext
	{
	}
}
