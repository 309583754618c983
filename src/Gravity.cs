/*
 * Stores a gravity vector as three components, defaulting to (0, -9.80665, 0), and draws it as an
 * icon pointing along the vector. Each component setter marks the object modified and raises an
 * UpdateScene update only when the value actually changes. Vector reads and writes all three
 * components through those setters, so one assignment can raise up to three updates. The object
 * takes no part in references: Referencable is false, two members throw NotSupportedException, and
 * MakeReference adds nothing.
 */
using IXRANEX.Managed.Render;
using IXRANEX.Managed.History;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using IXRANEX.Managed.Utility;

namespace IXRANEX.Managed
{
    [Serializable]
    public class Gravity : Managed.Object<ObjectEventCore>, IXRANEX.Managed.Render.IDraw, IXRANEX.Managed.Render.IDrawIcon, IReferencable, IVisible
    {
        #region Serializable Fileds

		private double m_dGravityX;

		private double m_dGravityY;

		private double m_dGravityZ;

        #endregion

        #region constructor

        public Gravity()
            : base()
        {
            X = 0;
            // Standard gravity along negative Y.
            Y = -9.80665;
            Z = 0;
            IsHide = false;
        }

        /// <summary>
        /// Components go through the setters, so any nonzero component marks the object modified
        /// and raises an update during construction.
        /// </summary>
        public Gravity(Vector vecGravity)
        {
            X = vecGravity.X;
            Y = vecGravity.Y;
            Z = vecGravity.Z;
            IsHide = false;
        }

        #endregion

        [XmlAttribute("x")]
        public double X
        {
            get { return m_dGravityX; }
            set
            {
                if (m_dGravityX != value)
                {
                    // The modification is recorded before the new value is stored.
                    SetModifiedCore();

                    m_dGravityX = value;
                    // すべてのポイントイベント受信者へ通知
                    raise_OnUpdate(this, new LinkEventArgs(NotifyReason.UpdateScene));
                }
            }
        }

        [XmlAttribute("y")]
        public double Y
        {
            get { return m_dGravityY; }
            set
            {
                if (m_dGravityY != value)
                {
                    SetModifiedCore();

                    m_dGravityY = value;
                    // すべてのポイントイベント受信者へ通知
                    raise_OnUpdate(this, new LinkEventArgs(NotifyReason.UpdateScene));
                }
            }
        }

        [XmlAttribute("z")]
        public double Z
        {
            get { return m_dGravityZ; }
            set
            {
                if (m_dGravityZ != value)
                {
                    SetModifiedCore();

                    m_dGravityZ = value;
                    // すべてのポイントイベント受信者へ通知
                    raise_OnUpdate(this, new LinkEventArgs(NotifyReason.UpdateScene));
                }
            }
        }

        [XmlIgnore]
        public VectorBase Vector
        {
            // Returns a new Vector on each read, so changing the result does not change the
            // gravity.
            get { return new Vector(X, Y, Z); }
            set
            {
                X = value[Coordinate.X];
                Y = value[Coordinate.Y];
                Z = value[Coordinate.Z];
            }
        }

        #region IDraw メンバ

        public virtual void Draw(IXRANEX.Managed.Render.Canvas canvas)
        {
            if (IsHide)
                return;

            // A zero vector has no direction to normalize, so nothing is drawn.
            if (0 == X && 0 == Y && 0 == Z)
                return;

            if (Document != null && Document is IHiddenDocument)
                return;

            #region draw icon

            // The unit gravity and a unit vector orthogonal to it orient the icon's ZX plane; the
            // default (0, -9.80665, 0) normalizes to (0, -1, 0).
            var vecUnitGravity = new Vector(X,Y,Z);
            vecUnitGravity.MakeUnitVector();
            var vecUnitAlt = new Vector(vecUnitGravity.GetOrthoVector());
            vecUnitAlt.MakeUnitVector();

            var tTra = new TMatrix();
            tTra.SetOrientation(Plane.ZX, vecUnitGravity, vecUnitAlt);

            var iconInfo = new IconInfo();
            iconInfo.Type = GetType().ToString();
            iconInfo.Transforms = new TMatrix[] { tTra };
			iconInfo.Key = "0x" + Key.ToUInt64().ToString("X");
            canvas.DrawIcon(iconInfo);

            #endregion
        }

        /// <summary>
        /// Private flag that Hide exposes for XML.
        /// </summary>
        bool IsHide { get; set; }

        [XmlElement("IsHide")]
        public bool Hide
        {
            get
            {
                return IsHide;
            }
            set
            {
                // Marks the object modified even when the value is unchanged, and raises no
                // update, so a redraw must be requested separately.
                SetModified();
                IsHide = value;
            }
        }

        public virtual void ReDraw()
        {
            // すべてのポイントイベント受信者へ通知
            raise_OnUpdate(this, new LinkEventArgs(NotifyReason.Redraw));
        }

        #endregion

        #region IDrawIcon メンバ

        void IXRANEX.Managed.Render.IDrawIcon.ReDrawForHistory()
        {
            ReDraw();
        }

        #endregion

        #region IReferencable メンバ

        void IReferencable.Instantiate(Reference reference, IXRANEX.Managed.Render.Canvas canvas)
        {
            // Instantiate and Visible throw NotSupportedException, consistent with Referencable
            // returning false.
            throw new NotSupportedException();
        }

        void IReferencable.MakeReference(System.Collections.Generic.LinkedList<Reference> lstRef)
        {
            // 何もしない
        }

        bool IReferencable.Referencable
        {
            get { return false; }
        }

        bool IReferencable.Visible
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region IVisible Member

        [XmlIgnore()]
        public Layer Layer
        {
            get
            {
                return IVisibleImpl.GetLayer(this);
            }
            set
            {
                IVisibleImpl.SetLayer(this, value);
            }
        }

        public virtual bool FaceVisible
        {
            get { return false; }
        }

        #endregion
    }
}
