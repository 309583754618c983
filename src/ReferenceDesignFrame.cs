/*
 * ReferenceDesignFrame is a reference to an object that implements ITransform, and it presents
 * that object's frame as seen from this reference's own document. Position and transformation are
 * first converted from the target's document units with the length factor. They are then carried
 * through the owning instance's transformation: rotated by its orientation and moved by its
 * position. Each getter computes its result again on every read. An exception inside a getter is
 * traced and turned into null, and so is an owner instance that has no matrix.
 */
using System;
using IXRANEX.Managed.Utility;

namespace IXRANEX.Managed
{
    [Serializable]
    public class ReferenceDesignFrame : ReferenceDesignSubEntity, ITransform, IPoint, IOrientation, IDirectionContainer, IDesignParameter, IReferencable, IDesignFrame
    {
        protected ReferenceDesignFrame(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        public ReferenceDesignFrame(ObjectBase obj)
            : base(obj)
        {
            // Only objects implementing ITransform are accepted; anything else throws
            // ArgumentException with a resource message.
            if (false == (typeof(ITransform).IsInstanceOfType(obj)))
                throw new ArgumentException(Resource.GetText("ID_MSG_CanNotMakeReferenceCore"));
        }

        // IPoint
        public VectorBase Value
        {
            get
            {
                try
                {
                    if (null != base.Object)
                    {
                        VectorBase v = new Vector(((IPoint)Object).Position.X, ((IPoint)Object).Position.Y, ((IPoint)Object).Position.Z);

                        Document prototypeDoc = base.Document;
                        // Unit conversion runs only when both this reference and the target belong
                        // to a document. Otherwise the target's numbers are used as they are.
                        if (null != prototypeDoc && null != base.Object.Document)
                        {
                            Unit unitThis = base.Object.Document.GetCopyOfUnit();
                            Unit unitOther = prototypeDoc.GetCopyOfUnit();

                            Unit.ConvertFactor factor = new Unit.ConvertFactor(unitThis, unitOther);
                            v = v * factor["L"];

                            // The factor and both unit copies are disposed right after use. An
                            // exception before that point skips the disposal and ends in the
                            // catch.
                            factor.Dispose();
                            unitThis.Dispose();
                            unitOther.Dispose();
                        }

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
        /// <summary>
        /// Each coordinate reads Value again, so each one repeats the full conversion, and these
        /// reads throw when Value is null.
        /// </summary>
        public double X { get { return this.Value.X; } }
        public double Y { get { return this.Value.Y; } }
        public double Z { get { return this.Value.Z; } }
        public VectorBase Position
        {
            get
            {
                return this.Value;
            }
        }

        // IDirectionContainer
        public VectorBase GetDirection(Coordinate DirectionType)
        {
            // Returns null when no matrix can be built; otherwise the axis for the given
            // coordinate is taken from the matrix's orientation.
            if (null == this.TransformationMatrix)
                return null;

            return TransformationMatrix.Orientation[DirectionType];
        }

        // IOrientation
        public OMatrix Orientation
        {
            get
            {
                try
                {
                    if (null != base.Object)
                    {
                        double[] arr = ((IOrientation)Object).Orientation.Array;
                        OMatrix o = new OMatrix(arr);

                        // With no owner instance the target's orientation is kept, as in Value.
                        TMatrix Ti = null == OwnerInstance ? new TMatrix() : OwnerInstance.Transformation.TransformationMatrix;
                        if (null != Ti)
                        {
                            o = o * Ti.Orientation;
                            return o;
                        }
                        else
                            return null;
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

        // ITransform
        [System.Xml.Serialization.XmlIgnore]
        public TMatrix TransformationMatrix
        {
            get
            {
                try
                {
                    // Object is not checked for null here; a missing target throws inside the try
                    // and the getter returns null.
                    double[] arr = ((ITransform)Object).TransformationMatrix.Array;
                    TMatrix m = new TMatrix(arr);

                    // The orientation is taken before the position is converted and is set back on
                    // the matrix at the end, after the owner's orientation has been applied.
                    OMatrix o = m.Orientation;

                    Document prototypeDoc = base.Document;
                    if (null != prototypeDoc && null != base.Object.Document)
                    {
                        Unit unitThis = base.Object.Document.GetCopyOfUnit();
                        Unit unitOther = prototypeDoc.GetCopyOfUnit();

                        Unit.ConvertFactor factor = new Unit.ConvertFactor(unitThis, unitOther);
                        m.Position = m.Position * factor["L"];

                        factor.Dispose();
                        unitThis.Dispose();
                        unitOther.Dispose();
                    }

                    // Make Transformation of MemberInstance
                    if (null != OwnerInstance)
                    {
                        TMatrix Ti = OwnerInstance.Transformation.TransformationMatrix;
                        if (null != Ti)
                        {
                            // The owner's orientation rotates both the frame axes and the
                            // position, and then the owner's position is added, the same order as
                            // in Value.
                            o *= Ti.Orientation;
                            m.Position *= Ti.Orientation;
                            m.Position = m.Position + Ti.Position;
                        }
                        else
                            return null;
                    }

                    m.SetOrientation(o);

                    return m;

                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.ToString());
                    return null;
                }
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
            // The new reference wraps this reference itself, which implements ITransform, so the
            // constructor check passes.
            lstRef.AddLast(new ReferenceDesignFrame(this));
        }
        #endregion
    }
}
