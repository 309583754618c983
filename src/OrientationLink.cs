using System;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// An orientation that follows another object's orientation. Its notices reach the owner as
	/// PointLink's do.
	/// </summary>
	[Serializable]
	public class OrientationLink : OrientationBase
	{
		private readonly Link<IOrientation, Update, Destroy, None> m_link;

		[NonSerialized]
		private bool m_bReading;

		/// <summary>
		/// Follows nothing until LinkOrientationKey is set (for the XmlSerializer).
		/// </summary>
		public OrientationLink()
		{
			m_link = new Link<IOrientation, Update, Destroy, None>(this);
		}

		public OrientationLink(IOrientation orientation)
		{
			m_link = new Link<IOrientation, Update, Destroy, None>(this, orientation);
		}

		[XmlIgnore]
		public IOrientation LinkOrientation
		{
			get { return m_link.Object; }
		}

		/// <summary>
		/// Key of the followed object; setting follows the live object of that key.
		/// </summary>
		public ulong LinkOrientationKey
		{
			get
			{
				ObjectBase ob = LinkOrientation as ObjectBase;
				return null == ob ? 0 : ob.Key.ToUInt64();
			}
			set
			{
				m_link.Object = ObjectBase.GetObjectByKey((nuint)value) as IOrientation;
			}
		}

		public override OMatrix Value
		{
			get { return DFException.ReadOnce(ref m_bReading, () => LinkOrientation.Orientation); }
		}

		public override bool IsParameterized
		{
			get { return true; }
		}

		public override bool IsUsed(object ob)
		{
			return null != ob && ob == LinkOrientation;
		}

		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			raise_OnUpdate(this, arg);
			base.LinkRequestUpdate(objNotifier, arg);
		}

		public override void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
		{
			raise_OnUpdate(objNotifier, arg);
			if (null != Owner)
				Owner.LinkRequestDestroy(objNotifier, arg);
			base.LinkRequestDestroy(objNotifier, arg);
		}
	}
}
