/*
 * ReferenceDesignVariable is a reference whose numeric value is read from its prototype, which is
 * cast to DesignVariable.
 */
using System;
using IXRANEX.Managed;

namespace IXRANEX.Managed
{
    [Serializable]
    public class ReferenceDesignVariable : ReferenceDesignSubEntity, IReferencable, IVariable
    {
        protected ReferenceDesignVariable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        public ReferenceDesignVariable(ObjectBase obj) : base(obj) { }

        #region IReferencable
        void IReferencable.MakeReference(System.Collections.Generic.LinkedList<Reference> lstRef)
        {
            lstRef.AddLast(new ReferenceDesignVariable(this));
        }
        #endregion

        double IVariable.Value
        {
            // The as-cast gives null for a prototype of any other type, and reading Value then
            // throws NullReferenceException.
            get { return (this.Prototype as DesignVariable).Value; }
        }


        string IVariable.GetFullName()
        {
            return this.FullName;
        }
    }
}
