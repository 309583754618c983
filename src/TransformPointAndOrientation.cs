using System;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A placement made of a point term and an orientation term; their notices reach the owner,
	/// a changed dimension as TRANSFORM.
	/// </summary>
	[Serializable]
	public class TransformPointAndOrientation : TransformBase
	{
		private readonly Child<PointBase, Update> m_point;

		private readonly Child<OrientationBase, Update> m_orientation;

		public TransformPointAndOrientation()
			: this(new PointExpression(), new OrientationMatrix(new OMatrix()))
		{
		}

		public TransformPointAndOrientation(PointBase point, OrientationBase orientation)
		{
			m_point = new Child<PointBase, Update>(this, point);
			m_orientation = new Child<OrientationBase, Update>(this, orientation);
		}

		/// <summary>
		/// Setting swaps the term without a notice (the XmlSerializer sets it).
		/// </summary>
		[XmlElement("PointTerm", typeof(AbstractXmlSerializer<PointBase>))]
		public PointBase PointTerm
		{
			get { return m_point.Object; }
			set { m_point.Object = value; }
		}

		[XmlElement("OrientationTerm", typeof(AbstractXmlSerializer<OrientationBase>))]
		public OrientationBase OrientationTerm
		{
			get { return m_orientation.Object; }
			set { m_orientation.Object = value; }
		}

		/// <summary>
		/// Setting a different placement replaces both terms with plain values.
		/// </summary>
		[XmlIgnore]
		public override TMatrix TransformationMatrix
		{
			get
			{
				TMatrix mat = new TMatrix();
				mat.SetOrientation(OrientationTerm.Value);
				mat.Position = PointTerm.Value;
				return mat;
			}
			set
			{
				if (value == TransformationMatrix)
					return;
				m_point.Object = new PointExpression(value.Position);
				m_orientation.Object = new OrientationMatrix(value.Orientation);
				raise_OnUpdate(this, new LinkEventArgs(NotifyReason.TRANSFORM));
			}
		}

		public override bool IsParameterized
		{
			get { return PointTerm.IsParameterized || OrientationTerm.IsParameterized; }
		}

		public override bool IsUsed(object ob)
		{
			return PointTerm.IsUsed(ob) || OrientationTerm.IsUsed(ob);
		}

		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			if (NotifyReason.DimensionChanged == arg.Reason)
				raise_OnUpdate(this, new LinkEventArgs(NotifyReason.TRANSFORM));
			else
				raise_OnUpdate(objNotifier, arg);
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
