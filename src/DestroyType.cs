namespace IXRANEX.Managed
{
	/// <summary>
	/// Kind of a destroy notice. The "linked value lost its source" notice, which makes a
	/// material freeze the number, is one value under the names DestroyMe,
	/// LinkerLinkingObjectIsRemoved, Shallow and Variable. BaseObjectIsRemoved stays distinct.
	/// </summary>
	public enum DestroyType
	{
		Unknown,
		DESIGN,
		BOTH,
		ByCheckCircular,
		BaseObjectIsRemoved,
		DeleteMe,
		DestroyMe,
		LinkerLinkingObjectIsRemoved = DestroyMe,
		Shallow = DestroyMe,
		Variable = DestroyMe,
	}
}
