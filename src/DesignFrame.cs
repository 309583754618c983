/*
 * Models a design frame: a named sub-entity whose placement is a TransformBase held in a Child
 * link, from which position, X/Y/Z, orientation, directions and the transformation matrix are
 * read. Setting Transformation takes effect only when the new transform differs by type, position
 * or orientation, and it then raises a TRANSFORM update. While templates are being read,
 * LinkRequestUpdate uses the shared dictionary from DesignSubEntity to drop repeats of that
 * update. The frame also draws itself as an icon keyed by Key, stores its placement in templates
 * as a position plus Z and X directions, rebinds to an interface frame with unit scaling, and
 * tells transform queries whether it moves alone or through its symmetric manager.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;

using IXRANEX.Managed.Utility;
using IXRANEX.Managed.History;
using IXRANEX.Managed.Render;
using IXRANEX.Managed.Symmetric;
using IXRANEX.Managed.Parameterization;
namespace IXRANEX.Managed
{
	/// <summary>
	/// Design frame.
	/// </summary>
	[System.Serializable]
	public class DesignFrame : DesignSubEntity, IDraw, IDrawIcon, ITransform, IPoint, IOrientation, IDirectionContainer, IDesignParameter, IReferencable, ITransformable, IVisible, IDesignFrame
	{
		/// <summary>
		/// m_transform.
		/// </summary>
		private Child<TransformBase, ObjectBase.Update> m_transform = null;

		/// <summary>
		/// Transformation.
		/// </summary>
		[XmlElement("Transformation", typeof(AbstractXmlSerializer<TransformBase>))]
		public TransformBase Transformation
		{
			get
			{
				return m_transform;
			}
			set
			{
				// Equal transforms skip both the assignment and the update, so listeners hear only
				// real changes. IsEqualTransform defines what counts as equal.
				if (!IsEqualTransform(m_transform.Object, value))
				{
					m_transform.Object = value;
					raise_OnUpdate(this, new LinkEventArgs(NotifyReason.TRANSFORM));
				}
			}
		}

		/// <summary>
		/// DesignFrame.
		/// </summary>
		public DesignFrame()
            : base(string.Empty)
        {	
			// The parameterless constructor leaves the transform empty; Initialize fills an empty
			// one with a TransformPointAndOrientation.
			m_transform = new Child<TransformBase, ObjectBase.Update>(this);
			IsHide = false;
		}

		/// <summary>
		/// DesignFrame.
		/// </summary>
		/// <param name="strName">Name.</param>
		public DesignFrame(string strName)
            : base(strName)
		{
			// The named constructor starts from a TransformMatrix instead.
			m_transform = new Child<TransformBase, ObjectBase.Update>(this, new TransformMatrix());
			IsHide = false;
		}

		/// <summary>
		/// Initialize.
		/// </summary>
		/// <param name="factor">ConvertFactor.</param>
		public override void Initialize(Unit.ConvertFactor factor)
		{
			base.Initialize(factor);

			// Only a missing transform is filled; an existing one is kept as it is.
			if (null == Transformation)
			{
				m_transform.Object = new TransformPointAndOrientation();
			}
		}

		/// <summary>
		/// LinkRequestUpdate.
		/// </summary>
		/// <param name="objNotifier">Object notifier.</param>
		/// <param name="arg">LinkEventArgs.</param>
		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			DestroyEventArgs destroyArgs = arg as DestroyEventArgs;

			// A BOTH-type destroy is forwarded first. Then, if the destroyed notifier is used by
			// the transform, the transform is replaced by the object MakeReservedObject returns.
			if ((null != destroyArgs) && destroyArgs.Type == DestroyType.BOTH)
			{
				raise_OnUpdate(this, arg);

				if ((null != TransformationMatrix) && Transformation.IsUsed(objNotifier))
				{
					Transformation = Transformation.MakeReservedObject();
				}
			}
			else if (arg.Reason == NotifyReason.TRANSFORM)
			{
				// The dictionary is non-null only between BeforeReadTemplate and
				// AfterReadTemplate; outside that window every TRANSFORM notice is forwarded.
				if(null != DesignSubEntity.g_dicUpdatedDesignSubEntity)
				{
					// The first notice records the matrix and is forwarded. A later notice is
					// dropped, before the base handler runs, only when the current matrix still
					// equals that first recorded one; the stored entry is never updated.
					if (g_dicUpdatedDesignSubEntity.ContainsKey(this))
					{
						TMatrix oldTransmat = g_dicUpdatedDesignSubEntity[this] as TMatrix;
						if (oldTransmat == TransformationMatrix)
						{
							return;
						}
					}
					else
					{
						g_dicUpdatedDesignSubEntity.Add(this, TransformationMatrix);
					}
				}

				raise_OnUpdate(this, arg);
			}

			base.LinkRequestUpdate(objNotifier, arg);
		}

		/// <summary>
		/// Check circular reference.
		/// </summary>
		/// <param name="dse">DesignSubEntity</param>
		/// <returns>true if is link point, otherwise false.</returns>
		internal override bool CheckCircularReferenceCore(DesignSubEntity dse)
		{
			// Follows the link chain. A point link is checked first, and an orientation link only
			// when the point term is not a link. Reaching dse returns false; a linked
			// DesignSubEntity is followed recursively; any other term ends with true. Example: A's
			// point links to B and B's point links to A, so A.CheckCircularReference calls B's
			// core with A, B finds LinkPoint == A, and false comes back.
			if (Transformation is TransformPointAndOrientation)
			{
				TransformPointAndOrientation tpao = Transformation as TransformPointAndOrientation;

				if (tpao.PointTerm is PointLink)
				{
					PointLink pl = tpao.PointTerm as PointLink;

					if (pl.LinkPoint == dse)
					{
						return false;
					}

					if (pl.LinkPoint is DesignSubEntity)
					{
						return (pl.LinkPoint as DesignSubEntity).CheckCircularReferenceCore(dse);
					}
				}
				else if (tpao.OrientationTerm is OrientationLink)
				{
					OrientationLink ol = tpao.OrientationTerm as OrientationLink;

					if (ol.LinkOrientation == dse)
					{
						return false;
					}

					if (ol.LinkOrientation is DesignSubEntity)
					{
						return (ol.LinkOrientation as DesignSubEntity).CheckCircularReferenceCore(dse);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Value.
		/// </summary>
		public VectorBase Value
		{
			get
			{
				// With no transform, this returns null; X, Y and Z read through Value, so they
				// need a transform to be set.
				if (m_transform.Object == null)
				{
					return null;
				}
				return m_transform.Object.Position;
			}
		}

		/// <summary>
		/// X.
		/// </summary>
		public double X
		{
			get
			{
				return Value.X;
			}
		}

		/// <summary>
		/// Y.
		/// </summary>
		public double Y
		{
			get
			{
				return Value.Y;
			}
		}

		/// <summary>
		/// Z.
		/// </summary>
		public double Z
		{
			get
			{
				return Value.Z;
			}
		}

		/// <summary>
		/// GetDirection.
		/// </summary>
		/// <param name="DirectionType">Coordinate.</param>
		/// <returns>VectorBase object.</returns>
		public VectorBase GetDirection(Coordinate DirectionType)
		{
			if (m_transform.Object == null)
			{
				return null;
			}
			// The direction is taken from the orientation indexed by the requested coordinate.
			return m_transform.Object.Orientation[DirectionType];
		}

		/// <summary>
		/// Orientation.
		/// </summary>
		public OMatrix Orientation
		{
			get
			{
				if (m_transform.Object == null)
				{
					return null;
				}
				return m_transform.Object.Orientation;
			}
		}

		/// <summary>
		/// Position.
		/// </summary>
		public VectorBase Position
		{
			get
			{
				if (m_transform.Object == null)
				{
					return null;
				}
				return m_transform.Object.Position;
			}            
		}

		/// <summary>
		/// TransformationMatrix.
		/// </summary>
		[XmlIgnore]
		public TMatrix TransformationMatrix
		{
			get
			{
				if (m_transform.Object == null)
				{
					return null;
				}
				return m_transform.Object.TransformationMatrix;
			}
			set
			{
				// Writes into the held transform directly: no equality check and no TRANSFORM
				// update, unlike the Transformation setter.
				m_transform.Object.TransformationMatrix = value;
			}
		}

		/// <summary>
		/// GetFullName.
		/// </summary>
		/// <returns>Full name.</returns>
		public string GetFullName()
		{
			return FullName;
		}

		/// <summary>
		/// Draw.
		/// </summary>
		/// <param name="canvas"></param>
		public virtual void Draw(Canvas canvas)
		{
			// Hidden frames and frames without a transform draw nothing.
			if (IsHide)
			{
				return;
			}

			if (m_transform.Object == null)
			{
				return;
			}

			IconInfo ii = new IconInfo();
			ii.Type = FrameIconName;

			// The icon is placed by a single matrix, the frame's current transformation.
			ii.Transforms = new TMatrix[] { m_transform.Object.TransformationMatrix };

			// The key is written in uppercase hex after "0x"; for example, a key of 255 gives
			// "0xFF".
			ii.Key = "0x" + Key.ToUInt64().ToString("X");

			canvas.DrawIcon(ii);
		}

		/// <summary>
		/// IsHide.
		/// </summary>
		private bool IsHide { get; set; }

		/// <summary>
		/// Hide.
		/// </summary>
		[XmlElement("IsHide")]
		public bool Hide
		{
			get
			{
				return IsHide;                
			}
			set
			{                
				// SetModified runs before the value changes, even when the new value equals the
				// old one.
				SetModified();
				IsHide = value;
			}
		}

		/// <summary>
		/// ReDraw.
		/// </summary>
		public virtual void ReDraw()
		{
			if (null == Document)
			{
				return;
			}

			raise_OnUpdate(this, new LinkEventArgs(NotifyReason.REDRAW));
		}

		/// <summary>
		/// Unlike ReDraw, the history redraw also skips frames with a null or empty name.
		/// </summary>
		void IDrawIcon.ReDrawForHistory()
		{
			if (null == Document || string.IsNullOrEmpty(Name))
			{
				return;
			}

			raise_OnUpdate(this, new LinkEventArgs(NotifyReason.REDRAW_HISTORY));
		}

		/// <summary>
		/// FrameIconName.
		/// </summary>
		protected virtual string FrameIconName
		{
			get
			{
				// Defaults to the runtime type's full name, so each subclass gets its own icon
				// type unless it overrides this.
				return GetType().FullName;
			}
		}

		void IReferencable.Instantiate(Reference reference, Canvas canvas)
		{
			IReferencableImpl.Instantiate(this, reference, canvas);
		}

		void IReferencable.MakeReference(LinkedList<Reference> lstRef)
		{
			lstRef.AddLast(new ReferenceDesignFrame(this));
		}

		bool IReferencable.Referencable
		{
			get
			{
				return true;
			}
		}
		bool IReferencable.Visible
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The new placement is the interface frame's matrix, multiplied by matTo when given, then
		/// by the inverse of matFrom. Its position is scaled from the interface document's units to
		/// this document's. Example: a length factor of 0.001 turns a position of (1000, 0, 0) into
		/// (1, 0, 0).
		/// </summary>
		protected sealed override void BindInterfaceImpl(TMatrix matFrom, TMatrix matTo, IInterface itf)
		{
			TMatrix matTemp = ((DesignFrame)itf).Transformation.TransformationMatrix;
			if (null != matTo)
			{
				matTemp *= matTo;
			}

			TMatrix matFromInv = matFrom.InverseTransformationMatrix;

			TMatrix matSecond = matTemp * matFromInv;

			double dFactor = 1;
			Unit unitFrom = ((DesignSubEntity)itf).Document.GetCopyOfUnit();
			Unit unitTo = this.Document.GetCopyOfUnit();
			Unit.ConvertFactor convertFactor = new Unit.ConvertFactor(unitFrom, unitTo);
			// Only the length factor "L" is applied, and only to the position; the orientation is
			// not scaled.
			dFactor = convertFactor["L"];
			// The unit copies and the factor are disposed as soon as the factor has been read.
			convertFactor.Dispose();
			unitFrom.Dispose();
			unitTo.Dispose();

			matSecond.Position.X *= dFactor;
			matSecond.Position.Y *= dFactor;
			matSecond.Position.Z *= dFactor;

			PointBase point = new PointExpression(matSecond.Position.X, matSecond.Position.Y, matSecond.Position.Z);
			OrientationBase orientation = new OrientationMatrix(matSecond.Orientation);
			TransformBase tra = new TransformPointAndOrientation(point, orientation);

			// Only a result whose matrix differs replaces the transform and raises the base
			// INTERFACE_BIND update; an identical result does nothing.
			if (Transformation.TransformationMatrix != tra.TransformationMatrix)
			{
				Transformation = new TransformPointAndOrientation(point, orientation);
				base.BindInterfaceImpl(matFrom, matTo, itf);
			}
		}

		protected override void WriteTemplateImpl(XmlWriter writer)
		{
			TMatrix matTemporary = Transformation.TransformationMatrix;

			// Only the origin and the Z and X columns are stored; the reader rebuilds the
			// orientation from Z and X.
			VectorBase vecPosition = matTemporary[Coordinate.Origin];
			VectorBase vecDirectionZ = matTemporary[Coordinate.Z];
			VectorBase vecDirectionX = matTemporary[Coordinate.X];

			writer.WriteStartElement("Transformation");
			// A parameterized transformation is marked so, and ReadTemplateImpl returns without
			// reading when it finds that flag set to true.
			writer.WriteAttributeString("parameterized", Transformation.IsParameterized.ToString());
			writer.WriteElementString("Position", vecPosition.ToString());
			writer.WriteElementString("Z", vecDirectionZ.ToString());
			writer.WriteElementString("X", vecDirectionX.ToString());
			writer.WriteEndElement();
		}

		protected override void ReadTemplateImpl(XmlReader reader)
		{
			// Reading works on a subtree so the outer reader's position is restored when the
			// subtree is closed.
			reader.MoveToContent();
			XmlReader subtree = reader.ReadSubtree();

			try
			{
				subtree.ReadToDescendant("Transformation");
				if (subtree.MoveToAttribute("parameterized"))
				{
					subtree.ReadAttributeValue();
					bool bParameterized = System.Convert.ToBoolean(subtree.Value);

					if (bParameterized)
					{
						return;
					}
					else
					{
						// MoveToElement returns from the attribute to the element so the
						// descendant search below can continue.
						subtree.MoveToElement();
					}
				}

				// Relies on the order WriteTemplateImpl uses, Position then Z then X; Z and X are
				// read by position, not by name.
				subtree.ReadToDescendant("Position");
				string strPosition = subtree.ReadElementString();

				// ReadElementString leaves the reader on the next element, or on the whitespace
				// before it.
				subtree.MoveToContent();
				string strDirectionZ = subtree.ReadElementString();

				subtree.MoveToContent();
				string strDirectionX = subtree.ReadElementString();


				PointExpression pe = new PointExpression();

				// One PointExpression parses every string, so each direction is copied into a
				// Vector and normalized before the position is parsed last; pe then serves as the
				// point term.
				pe.Set(strDirectionZ);
				Vector vecDirectionZ = new Vector(pe.Value);
				vecDirectionZ.MakeUnitVector();
				pe.Set(strDirectionX);
				Vector vecDirectionX = new Vector(pe.Value);
				vecDirectionX.MakeUnitVector();
				pe.Set(strPosition);


				// The orientation is built from two directions, Z first and X second.
				OrientationTwoDirections ot = new OrientationTwoDirections(new DirectionExpression(vecDirectionZ), new DirectionExpression(vecDirectionX));

				Transformation = new TransformPointAndOrientation(pe, ot);

				// A UNIT update follows the new transformation.
				raise_OnUpdate(this, new LinkEventArgs(NotifyReason.UNIT));
			}
			finally
			{
				// The finally block also runs on the early parameterized return, so the subtree is
				// always closed, and whitespace left on the outer reader is skipped.
				subtree.Close();
				if (reader.NodeType == XmlNodeType.Whitespace)
				{
					reader.MoveToContent();
				}
			}
		}

		void ITransformable.CanBeTransformed(QueryTransform query)
		{
			// Frames whose runtime type is CenterMarker add nothing to the query.
			if (GetType().ToString() == "IXRANEX.Managed.DAFUL.CenterMarker")
			{
				return;
			}

			TransformBase transObject = m_transform.Object;

			// The symmetric manager is looked up by the frame's non-symmetric name. The frame is
			// queued alone when there is no manager or the manager is NonSymmetric; otherwise the
			// manager is queued in its place. In each case, a parameterized transform selects the
			// Param list.
			string szName = INamedImpl.GetNonSymmetricName(Name);
			ISymmetricManager sym = Document.Find(szName) as ISymmetricManager;
			
			if (sym == null)
			{
				if (transObject.IsParameterized == false)
				{
					query.AddData(query.Single, this);
				}
				else
				{
					query.AddData(query.SingleParam, this);
				}
			}
			else
			{
				if (sym.NonSymmetric)
				{
					if (transObject.IsParameterized == false)
					{
						query.AddData(query.Single, this);
					}
					else
					{
						query.AddData(query.SingleParam, this);
					}
				}
				else
				{
					if (transObject.IsParameterized == false)
					{
						query.AddData(query.Sym, sym);
					}
					else
					{
						query.AddData(query.SymParam, sym);
					}
				}
			}
		}

		void ITransformable.Transform(TMatrix matT)
        {
			TransformBase transObject = m_transform.Object;

			// The current matrix is post-multiplied by matT, and the result replaces the transform
			// as a plain TransformMatrix, dropping any parameterized or linked form.
			TMatrix matTransform = transObject.TransformationMatrix * matT;

			Transformation = new TransformMatrix(matTransform);
		}
      

        [XmlIgnore]
		public Layer Layer
		{
			get { return IVisibleImpl.GetLayer(this); }
			set { IVisibleImpl.SetLayer(this, value); }
		}
        public virtual bool FaceVisible
	    {
		    get { return false; }
	    }

		/// <summary>
		/// Two nulls are equal and one null is not. Otherwise the transforms must have the same
		/// runtime type, and their Position and Orientation must compare equal with ==.
		/// </summary>
		private bool IsEqualTransform(TransformBase traA, TransformBase traB)
		{
			if ((null == traA) && (null == traB))
			{
				return true;
			}
            if ((null == traA) || (null == traB))
            {
                return false;
            }

            if (traA.GetType() != traB.GetType())
            {
                return false;
            }

            if (traA.Position != traB.Position)
            {
                return false;
            }

            if (traA.Orientation != traB.Orientation)
            {
                return false;
            }

            return true;
		}      
	}
}
