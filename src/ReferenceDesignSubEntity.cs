/*
 * ReferenceDesignSubEntity is the shared base for design references and passes the target object
 * or serialized state straight to Reference.
 */
using System;

namespace IXRANEX.Managed
{
    [Serializable]
    public class ReferenceDesignSubEntity : Reference
    {
        protected ReferenceDesignSubEntity(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { } 
        public ReferenceDesignSubEntity(ObjectBase obj) : base(obj) { }
    }
}
