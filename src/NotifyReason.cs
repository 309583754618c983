namespace IXRANEX.Managed
{
	/// <summary>
	/// Why an update or destroy notice is sent. Names that the code tests for one and the same
	/// event share one value: Transform/TRANSFORM, Redraw/REDRAW, and the deletion of a linked
	/// object (Deleted, DeleteObject, LINK_DESTROY, DESTROYED).
	/// </summary>
	public enum NotifyReason
	{
		Changed,
		Create,
		DimensionChanged,
		EditRequest,
		NameChanged,
		LoadTemplate,
		Transform,
		TRANSFORM = Transform,
		Redraw,
		REDRAW = Redraw,
		REDRAW_HISTORY,
		Deleted,
		DeleteObject = Deleted,
		LINK_DESTROY = Deleted,
		DESTROYED = Deleted,
		ADDED_TO_DOC,
		DataChanged,
		ENABLE,
		INFORMATION_CHANGED,
		INTERFACE_BIND,
		INTF_SUPPORT,
		LINK_CHANGED,
		Material,
		REQ_BIND,
		SHAPE_CHANGED,
		UNIT,
		UPDATED,
		UpdateScene,
		UpdateSubObject,
	}
}
