using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A point that follows another point.
	/// </summary>
	[Serializable]
	public class PointLink : PointBase
	{
		private readonly Link<IPoint, Update, Destroy, None> m_link;

		public PointLink(IPoint point)
		{
			m_link = new Link<IPoint, Update, Destroy, None>(this, point);
		}

		public IPoint LinkPoint
		{
			get { return m_link.Object; }
		}

		public override VectorBase Value
		{
			get { return new Vector(LinkPoint.Position); }
		}

		public override bool IsParameterized
		{
			get { return true; }
		}

		public override bool IsUsed(object ob)
		{
			return ob == LinkPoint;
		}

		/// <summary>
		/// The followed point's notices reach the owner.
		/// </summary>
		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			raise_OnUpdate(this, arg);
			base.LinkRequestUpdate(objNotifier, arg);
		}

		/// <summary>
		/// The followed point's destruction reaches the owner.
		/// </summary>
		public override void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
		{
			if (null != Owner)
				Owner.LinkRequestDestroy(objNotifier, arg);
			base.LinkRequestDestroy(objNotifier, arg);
		}
	}
}
