namespace IXRANEX.Managed.History
{
	/// <summary>
	/// After an undo or redo the navigator shows every item anew: each child of the document
	/// hands its navigator entry to the document.
	/// </summary>
	public class UpdateAllItemInNavigatorAddon : IUpdateDocAddOn
	{
		public void AfterUndoRedo(Document doc)
		{
			Document3D doc3D = doc as Document3D;
			if (null == doc3D)
				return;
			foreach (ObjectBase ob in doc3D.Children)
			{
				INavigatorItem item = ob as INavigatorItem;
				if (null == item)
					continue;
				string strInfo = item.GetModelNavigatorInformation();
				if (null != strInfo)
					doc3D.ChildUpdate(ob, strInfo);
			}
		}
	}
}
