using System;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A point that follows another point. Its notices reach the owner: the followed point's
	/// updates with this term as sender, its destruction with the followed point as sender.
	/// </summary>
	[Serializable]
	public class PointLink : PointBase
	{
		private readonly Link<IPoint, Update, Destroy, None> m_link;

		[NonSerialized]
		private bool m_bReading;

		/// <summary>
		/// Follows nothing until LinkPointKey is set (for the XmlSerializer).
		/// </summary>
		public PointLink()
		{
			m_link = new Link<IPoint, Update, Destroy, None>(this);
		}

		public PointLink(IPoint point)
		{
			m_link = new Link<IPoint, Update, Destroy, None>(this, point);
		}

		[XmlIgnore]
		public IPoint LinkPoint
		{
			get { return m_link.Object; }
		}

		/// <summary>
		/// Key of the followed point; setting follows the live object of that key.
		/// </summary>
		public ulong LinkPointKey
		{
			get
			{
				ObjectBase ob = LinkPoint as ObjectBase;
				return null == ob ? 0 : ob.Key.ToUInt64();
			}
			set
			{
				m_link.Object = ObjectBase.GetObjectByKey((nuint)value) as IPoint;
			}
		}

		public override VectorBase Value
		{
			get { return DFException.ReadOnce(ref m_bReading, () => new Vector(LinkPoint.Position)); }
		}

		public override bool IsParameterized
		{
			get { return true; }
		}

		public override bool IsUsed(object ob)
		{
			return null != ob && ob == LinkPoint;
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
		/// The followed point's destruction reaches the owner's LinkRequestUpdate and then its
		/// LinkRequestDestroy, both with the followed point as sender.
		/// </summary>
		public override void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
		{
			raise_OnUpdate(objNotifier, arg);
			if (null != Owner)
				Owner.LinkRequestDestroy(objNotifier, arg);
			base.LinkRequestDestroy(objNotifier, arg);
		}
	}
}
