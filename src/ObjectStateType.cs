namespace IXRANEX.Managed
{
	/// <summary>
	/// Life state of an object. CREATE and Init both mean "still being created", until the
	/// object is added to a document.
	/// </summary>
	public enum ObjectStateType
	{
		CREATE,
		Init = CREATE,
		NORMAL,
		DELETE,
	}
}
