/*
 * ReferenceDesignPoint is a reference to an ITransform object that exposes only a position. The
 * position is converted with the length factor between the two documents and then rotated and
 * moved by the owning instance. Orientation is always a new OMatrix that does not follow the
 * target, and the transformation matrix is a new TMatrix that carries only this position.
 * Exceptions in Position are traced and give null.
 */
using System;
using IXRANEX.Managed.Utility;

namespace IXRANEX.Managed
{
    [Serializable]
    public class ReferenceDesignPoint : ReferenceDesignSubEntity, ITransform, IPoint, IOrientation, IDirectionContainer, IDesignParameter, IReferencable, IDesignPoint
    {
        protected ReferenceDesignPoint(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        public ReferenceDesignPoint(ObjectBase obj)
            : base(obj)
        {
            // Objects that do not implement ITransform are rejected with ArgumentException.
            if (false == typeof(ITransform).IsInstanceOfType(obj))
                throw new ArgumentException(Resource.GetText("ID_MSG_CanNotMakeReferenceCore"));
        }

        // IPoint
        public VectorBase Position
        {
            get
            {
                try
                {
                    if (null != base.Object)
                    {
                        VectorBase v = new Vector(((IPoint)Object).Position.X, ((IPoint)Object).Position.Y, ((IPoint)Object).Position.Z);

                        Document prototypeDoc = base.Document;
                        // Units are converted only when both documents exist; otherwise the raw
                        // position is kept.
                        if (null != prototypeDoc && null != base.Object.Document)
                        {
                            Unit unitThis = base.Object.Document.GetCopyOfUnit();
                            Unit unitOther = prototypeDoc.GetCopyOfUnit();

                            Unit.ConvertFactor factor = new Unit.ConvertFactor(unitThis, unitOther);
                            v = v * factor["L"];

                            factor.Dispose();
                            unitThis.Dispose();
                            unitOther.Dispose();
                        }

                        // With an owner instance that has no matrix the position is null rather
                        // than unconverted.
                        if (null != OwnerInstance)
                        {
                            TMatrix Ti = OwnerInstance.Transformation.TransformationMatrix;
                            if (null != Ti)
                            {
                                v = v * Ti.Orientation;
                                v = v + Ti.Position;
                            }
                            else
                                return null;
                        }
                        return v;
                    }
                    return null;
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.ToString());
                    return null;
                }
            }
        }
        public double X { get { return this.Position.X; } }
        public double Y { get { return this.Position.Y; } }
        public double Z { get { return this.Position.Z; } }

        // IDirectionContainer
        public VectorBase GetDirection(Coordinate DirectionType)
        {
            // Directions come from the fixed orientation, so they do not depend on the target.
            return this.Orientation[DirectionType];
        }

        // IOrientation
        public OMatrix Orientation
        {
            get
            {
                return new OMatrix();
            }
        }

        // ITransform
        [System.Xml.Serialization.XmlIgnore]
        public TMatrix TransformationMatrix
        {
            get
            {
                // The matrix is built new on every read from the current Position and keeps the
                // default orientation.
                TMatrix m = new TMatrix();

                m.Position = Position;
                return m;
            }

            set
            {
            }
        }

        public string GetFullName()
        {
            return this.FullName;
        }
        #region IReferencable
        void IReferencable.MakeReference(System.Collections.Generic.LinkedList<Reference> lstRef)
        {
            // Wraps this point reference, which passes the ITransform check in the constructor.
            lstRef.AddLast(new ReferenceDesignPoint(this));
        }
        #endregion
    }
}
