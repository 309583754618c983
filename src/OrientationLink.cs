using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// An orientation that follows another object's orientation.
	/// </summary>
	[Serializable]
	public class OrientationLink : OrientationBase
	{
		private readonly Link<IOrientation, Update, Destroy, None> m_link;

		public OrientationLink(IOrientation orientation)
		{
			m_link = new Link<IOrientation, Update, Destroy, None>(this, orientation);
		}

		public IOrientation LinkOrientation
		{
			get { return m_link.Object; }
		}

		public override OMatrix Value
		{
			get { return LinkOrientation.Orientation; }
		}

		public override bool IsParameterized
		{
			get { return true; }
		}

		public override bool IsUsed(object ob)
		{
			return ob == LinkOrientation;
		}

		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			raise_OnUpdate(this, arg);
			base.LinkRequestUpdate(objNotifier, arg);
		}

		public override void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
		{
			if (null != Owner)
				Owner.LinkRequestDestroy(objNotifier, arg);
			base.LinkRequestDestroy(objNotifier, arg);
		}
	}
}
