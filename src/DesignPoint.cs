/*
 * Wraps a PointBase in a design entity that can be drawn as an icon, transformed, bound to a
 * symmetric counterpart and saved to or loaded from palette templates. Transform,
 * BindInterfaceImpl, ReadTemplateImpl, Initialize and the circular-reference cleanup in
 * LinkRequestUpdate all replace the point through the Point setter. That setter raises a Transform
 * update when the value changes. LinkRequestUpdate reacts to notifications from linked objects and
 * rebroadcasts them. It uses the shared g_dicUpdatedDesignSubEntity dictionary to drop a repeated
 * transform once the recorded position equals the current one. Edits and renames of design
 * variables are mirrored into the point's expression.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using IXRANEX.Managed.Symmetric;

using IXRANEX.Managed.Render;

namespace IXRANEX.Managed
{
	[Serializable()]
	public class DesignPoint : DesignSubEntity, IDraw, IDrawIcon, ITransform, IPoint, IOrientation, IDirectionContainer, IDesignParameter, IReferencable, ITransformable, IVisible, IDesignPoint
	{
		//! \brief	浮動小数点データフィールド
		private Child<PointBase, Update> m_point;
		/// <summary>
		/// Backs IsDesignParam; it changes only through that property, which reports the change
		/// with SetModified.
		/// </summary>
		private Boolean m_bDesignParam;
		[XmlElement("Point", typeof(AbstractXmlSerializer<PointBase>))]
		public PointBase Point
		{
			get
			{
				return m_point;
			}
			set
			{
				// The previous point is kept so the catch block can restore it and so the old and
				// new values can be compared afterwards.
				PointBase PbOld = this.m_point.Object;
				PointBase PbNew = value;

				try
				{
 					if (this.m_point.Object != value)
					{
						this.m_point.Object = value;
					}

                    // A Transform update is raised only when a previous point existed and its
                    // value differs from the new one; assigning onto an empty child, or an object
                    // with the same value, notifies nobody.
                    if (PbOld != null && PbOld.Value != PbNew.Value)
                    {
                        base.raise_OnUpdate(this, new LinkEventArgs(NotifyReason.Transform));
                    }
				}
				catch (System.Exception)
				{
					// Puts the old point back before rethrowing, so a failed replacement leaves
					// the previous point in place.
					this.m_point.Object = PbOld;
					throw;
				}
			}
		}


		public DesignPoint() : base(String.Empty)
		{
			// Unlike the named constructor, this passes no initial point; Initialize assigns one
			// if Point is still null.
			m_point = new Child<PointBase, Update>(this);
            IsHide = false;
		}
		public DesignPoint(String strName) : base(strName)
		{
			m_point = new Child<PointBase, Update>(this, new PointExpression());
            IsHide = false;
		}

		//! \brief	デフォルト値の設定
		public override void Initialize(Unit.ConvertFactor factor)
		{
			// Base initialization runs first, then an empty point is filled with a default
			// PointExpression through the setter.
			base.Initialize(factor);
            // set default point
            if (Point == null) this.Point = new PointExpression();
		}


        //! \brief	Update request signal from observed object
        public override void LinkRequestUpdate(Object objNotifier, LinkEventArgs arg)
        {
            base.LinkRequestUpdate(objNotifier, arg);

            // close変数参照点が使われているかチェック

            DestroyEventArgs darg = arg as DestroyEventArgs;
            // During a circular-reference destroy check, a point that uses the notifier is
            // replaced by the object MakeReservedObject returns. Other destroy reasons fall
            // through to the reason checks below.
            if (darg != null && DestroyType.ByCheckCircular == darg.Type)
            {
                if (Point != null && Point.IsUsed(objNotifier))
                {
                    Point = Point.MakeReservedObject();
                }
            }
            else
            {
                if (arg.Reason == NotifyReason.Transform)
                {
                    // When the shared dictionary exists, the first Transform notification stores
                    // this point's position. A later one is swallowed if the recorded position
                    // equals the current Position. The stored entry is never replaced here, so a
                    // point that has moved since recording keeps propagating.
                    if (DesignSubEntity.g_dicUpdatedDesignSubEntity != null)
                    {
                        if (DesignSubEntity.g_dicUpdatedDesignSubEntity.ContainsKey(this))
                        {
                            VectorBase pV = DesignSubEntity.g_dicUpdatedDesignSubEntity[this] as VectorBase;
                            if (pV == this.Position)
                            {
                                // 値が変わっていないなら、更新を伝播しない
                                return;
                            }
                        }
                        else
                        {
                            DesignSubEntity.g_dicUpdatedDesignSubEntity.Add(this, this.Position);
                        }
                    }
                    // Reached on the first notification, when the positions differ, or when no
                    // dictionary is active.
                    base.raise_OnUpdate(this, arg);
                }
                else if (arg.Reason == NotifyReason.EditRequest)
                {
                    // An edit request from a design variable calls ChangeExpresstionForDV with two
                    // empty names. Failures are only traced, and the request is rebroadcast either
                    // way.
                    try
                    {
                        if (objNotifier is DesignVariable
                            && this.Point is PointExpression)
                        {
                            (this.Point as PointExpression).ChangeExpresstionForDV("", "");
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.ToString());
                    }
                    base.raise_OnUpdate(this, arg);
                }
                else if ((objNotifier is Variable || objNotifier is IPoint) && arg.Reason == NotifyReason.DimensionChanged)
                {
                    base.raise_OnUpdate(this, arg);
                }
                else if (arg.Reason == NotifyReason.Create)
                {
                    base.raise_OnUpdate(this, new LinkEventArgs(NotifyReason.Transform));
                }
                else if (objNotifier is DesignVariable && arg.Reason == NotifyReason.NameChanged)
                {
                    try
                    {
                        String strOldName = (arg as NameChangedEventArgs).OldName;
                        String strNewName = (objNotifier as DesignVariable).Name;

                        if (this.Point is PointExpression)
                        {
                            (this.Point as PointExpression).ChangeExpresstionForDV(strOldName, strNewName);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Follows the chain of PointLink references. It returns false when this point links
        /// directly to dse, and recurses when the linked object is a DesignSubEntity. It returns
        /// true when the chain ends at a non-link point or a non-entity target. For example, if A
        /// links to B and B links to dse, A returns B's result, which is false.
        /// </summary>
        internal override bool CheckCircularReferenceCore(DesignSubEntity dse)
        {
            PointBase pb = this.Point;
            if (pb is PointLink)
            {
                PointLink PbL = pb as PointLink;
                if (PbL.LinkPoint == dse)
                {
                    // 自分自身を参照した場合
                    return false;
                }
                else if (PbL.LinkPoint is DesignSubEntity)
                {
                    // 取り出したアイテムの下流に自分自身があった場合（コピー元ORコピー先のアイテム検索）
                    return (PbL.LinkPoint as DesignSubEntity).CheckCircularReferenceCore(dse);
                }
            }

            return true;
        }


		public Boolean IsDesignParam
		{
			set
			{
				// SetModified is called only on an actual change, unlike Hide, which reports every
				// assignment.
				if (value != m_bDesignParam)
				{
					SetModified();
					m_bDesignParam = value;
				}
			}
			get
			{
				return m_bDesignParam;
			}
		}

		public VectorBase Position
		{
			get
			{
				// Read straight from the child's object rather than through the Point property, as
				// are X, Y and Z below.
				return m_point.Object.Value;
			}
		}
		public double X
		{
			get
			{
				return m_point.Object.X;
			}
		}
		public double Y
		{
			get
			{
				return m_point.Object.Y;
			}
		}
		public double Z
		{
			get
			{
				return m_point.Object.Z;
			}
		}

		public VectorBase GetDirection(Coordinate DirectionType)
		{
			return Orientation[DirectionType];
		}

		public OMatrix Orientation
		{
			get
			{
				// A newly constructed OMatrix is returned on each call and no orientation is
				// stored, so GetDirection reads its directions from that default matrix.
				return new OMatrix();
			}
		}

		[XmlIgnore()]
		public TMatrix TransformationMatrix
		{
			get
			{
				// Builds a default TMatrix that carries only the point's position.
				TMatrix tm = new TMatrix();
				tm.Position = m_point.Object.Value;
				return tm;
			}
			set
			{

			}
		}

		public String GetFullName()
		{
			return FullName;
		}

		#region IDraw メンバ

		public virtual void Draw(IXRANEX.Managed.Render.Canvas canvas)
		{
			// Hidden points, and points without a value, draw nothing.
			if (IsHide)
				return;

            if (Point == null)
                return;

			// The icon is keyed by the entity's Key in upper-case hexadecimal, so a key of 255
			// gives "0xFF". It is placed by a single transform at the point's position.
			IXRANEX.Managed.Render.IconInfo info = new IconInfo();
			info.Type = this.GetType().ToString();
			IXRANEX.Managed.TMatrix tm = new IXRANEX.Managed.TMatrix();
			tm.Position = this.Point.Value;
			info.Transforms = new IXRANEX.Managed.TMatrix[] { tm };
			info.Key = "0x" + this.Key.ToUInt64().ToString("X");

			canvas.DrawIcon(info);
		}

		#endregion
		/// <summary>
		/// Private backing flag for Hide, which is the serialized form (element IsHide).
		/// </summary>
		private Boolean IsHide { get; set; }

	    [XmlElement("IsHide")]
		public Boolean Hide
		{
			set
			{
				// SetModified runs on every assignment, even when the value is unchanged.
				SetModified();
	            IsHide = value;
			}
			get
			{
				return IsHide;
			}
		}

		#region IReferencable メンバ

		void IReferencable.Instantiate(Reference reference,Canvas canvas)
		{
			IReferencableImpl.Instantiate(this, reference, canvas);
		}

		void IReferencable.MakeReference(LinkedList<Reference> lstRef)
		{
			// Adds one ReferenceDesignPoint describing this point to the caller's list.
			lstRef.AddLast(new ReferenceDesignPoint(this));
		}

		Boolean IReferencable.Referencable
		{
			get
			{
				return true;
			}
		}

		Boolean IReferencable.Visible
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region IDocTransferSymmetric メンバ
		/// <summary>
		/// Copies the position of the counterpart DesignPoint itf into this point's frame. The
		/// source value is multiplied by matTo when one is given, then by the inverse of matFrom,
		/// then scaled by the length factor between the two documents' units. For example, with no
		/// transformation, a source point (1, 2, 3) and an L factor of 10 give (10, 20, 30). A new
		/// PointExpression is assigned, and the base binding run, only when some coordinate
		/// differs.
		/// </summary>
		protected sealed override void BindInterfaceImpl(TMatrix matFrom, TMatrix matTo, IInterface itf)
		{
			VectorBase pV = (itf as DesignPoint).Point.Value;

			if (null != matTo)
			{
				pV  *= matTo;
			}

			TMatrix matInv =  matFrom.InverseTransformationMatrix;
			VectorBase vector = pV * matInv;

			double dConvFactor = 1.0d;
			Unit refUnit = (itf as ObjectBase).Document.GetCopyOfUnit();
			Unit myUnit   =  base.Document.GetCopyOfUnit();

            // The factor converts from the counterpart's unit to this document's unit, and only
            // its "L" entry is used. The factor and both unit copies are disposed right after.
            Unit.ConvertFactor factor = new IXRANEX.Managed.Unit.ConvertFactor(refUnit, myUnit);
			dConvFactor = factor["L"];
            factor.Dispose();
            refUnit.Dispose();
            myUnit.Dispose();
			vector.X *= dConvFactor;
			vector.Y *= dConvFactor;
			vector.Z *= dConvFactor;
            if ((vector.X != this.Point.X) ||
                (vector.Y != this.Point.Y) ||
                (vector.Z != this.Point.Z))
            {
                Point = new PointExpression(vector);
                base.BindInterfaceImpl(matFrom, matTo, itf);
            }
		}

		#endregion

		#region PaletteSerialize
		// children: Unit
		// attributes:
		protected override void WriteTemplateImpl(XmlWriter writer)
		{
			// Writes the position as text. A point that is not a PointExpression is flagged
			// parameterized, so ReadTemplateImpl will not overwrite it.
			writer.WriteStartElement("Point");
			// write attributes
			writer.WriteAttributeString("point", Point.Value.ToString());
            if (!(Point is PointExpression))
            {
                writer.WriteAttributeString("parameterized", Boolean.TrueString);
            }
			writer.WriteEndElement();
		}

		protected override void ReadTemplateImpl(XmlReader reader)
		{
			reader.MoveToContent();
			// Works on a subtree reader so it cannot read past the current element; the finally
			// block closes it and steps the outer reader past trailing whitespace.
			XmlReader r = reader.ReadSubtree();

			try
			{
				r.ReadToDescendant("Point");

				r.MoveToAttribute("point");
				String strValue = r.Value;

                // パラメータ化の有無を調べる
                if (r.MoveToAttribute("parameterized"))
                {
                    // A template saved from a parameterized point is not applied. The method
                    // returns before any assignment or LoadTemplate update, though the finally
                    // block still runs.
                    r.ReadAttributeValue();
                    Boolean bParam = Convert.ToBoolean(r.Value);
                    if (bParam == true)
                    {
                        return;
                    }
                }  

				// 同じ場合は無視する
				String strOldValue = Point.Value.ToString();

				// Values are compared in their ToString form, the same form WriteTemplateImpl
				// writes. An equal value sets m_bSkipToUpdateSymmetric instead of reassigning.
				if (strOldValue != strValue)
				{
					// 新しく生成
					PointExpression point = new PointExpression();

					point.Set(strValue);
					Point = point;
				}
                else
                {
                    this.m_bSkipToUpdateSymmetric = true;
                }

				// LoadTemplate is raised whether or not the value changed.
				raise_OnUpdate(this, new LinkEventArgs(NotifyReason.LoadTemplate));
			}
			finally
			{
				r.Close();

				if (reader.NodeType == XmlNodeType.Whitespace)
					reader.MoveToContent();
			}
		}

		#endregion


		void ITransformable.CanBeTransformed(QueryTransform query)
		{
            // 内部の対称面状態に依存するもの
            PointBase p = m_point.Object;
            // Looks up a symmetric manager under the non-symmetric form of this point's name. If
            // there is none, or it is marked NonSymmetric, the point itself is added as Single, or
            // as SingleParam when its PointBase is parameterized. Otherwise the manager is added
            // instead, as Sym or SymParam.
            string strNonSymmName = INamedImpl.GetNonSymmetricName(this.Name);

            ISymmetricManager symm = this.Document.Find(strNonSymmName) as ISymmetricManager;
            if (symm == null)
            {
                if (false == p.IsParameterized)
                {
                    query.AddData(query.Single, this);
                    return;
                }

                // パラメータ化されたなら単体
                query.AddData(query.SingleParam, this);
                return;
            }

            // 存在するなら、内部の対称面状態により変更
            if (symm.NonSymmetric)
            {
                if (false == p.IsParameterized)
                {
                    query.AddData(query.Single, this);
                    return;
                }

                // パラメータ化されたなら単体
                query.AddData(query.SingleParam, this);
                return;

            }

            if (false == p.IsParameterized)
            {
                query.AddData(query.Sym, symm);
                return;
            }

            query.AddData(query.SymParam, symm);
            return;
		}

		void ITransformable.Transform(TMatrix matT)
		{
            // 値の取得
            PointBase p = m_point.Object;
            // Applies matT as a rotation by its Orientation followed by a translation by its
            // Position. For example, an identity orientation with position (1, 0, 0) moves (2, 3,
            // 4) to (3, 3, 4). The result always replaces the point with a plain PointExpression,
            // so a link or parameterized point becomes a fixed value, and the setter raises
            // Transform if the position changed.
            VectorBase vbValue = p.Value;

            // 計算
            VectorBase vbResult = (vbValue * matT.Orientation) + matT.Position;

            // 新規作成 or 編集の振り分け
            PointExpression pe = new PointExpression(vbResult);

            // 代入
            Point = pe;
		}

        [XmlIgnore()]
        public Layer Layer
        {
            set
            {
                // Layer storage is delegated to IVisibleImpl; the property is XmlIgnore, so it is
                // not written with the point.
                IVisibleImpl.SetLayer(this, value);
            }
            get
            {
                return IVisibleImpl.GetLayer(this);
            }
        }

        public virtual Boolean FaceVisible
        {
            // Points report no visible face; derived classes may override this.
            get { return false; }
        }

        #region IDrawIcon メンバ

		void IDrawIcon.ReDraw()
		{
			// Without a document nothing is raised; otherwise observers receive a Create
			// notification.
			if (null == Document)
				return;

			raise_OnUpdate(this, new LinkEventArgs(NotifyReason.Create));
		}

		void IDrawIcon.ReDrawForHistory()
		{
			// The history redraw also needs a non-empty name, and sends EditRequest instead of
			// Create.
			if (null == Document || String.IsNullOrEmpty(this.Name))
				return;

			raise_OnUpdate(this, new LinkEventArgs(NotifyReason.EditRequest));
		}

		#endregion
    }
}
