using IXRANEX.Managed.Render;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Draws an object seen through a reference: its icon at the reference's placement.
	/// </summary>
	public static class IReferencableImpl
	{
		public static void Instantiate(IReferencable ob, Reference reference, Canvas canvas)
		{
			if (!ob.Visible)
				return;
			ITransform transform = reference as ITransform;
			IconInfo info = new IconInfo();
			info.Type = ob.GetType().ToString();
			info.Transforms = new TMatrix[] { null == transform ? new TMatrix() : transform.TransformationMatrix };
			info.Key = "0x" + reference.Key.ToUInt64().ToString("X");
			canvas.DrawIcon(info);
		}
	}
}
