/*
 * Event core that forwards property update requests to the EntityBase held in Object; its
 * protected constructor passes serialization data through to ObjectEventCore.
 */
using System;

namespace IXRANEX.Managed
{
    [Serializable]
    public class EntityEventCore : ObjectEventCore
    {
        public EntityEventCore()
        {
        }

        protected EntityEventCore(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        
        public void PropertyRequestUpdate(Object obj, LinkEventArgs args)
        {
            ((EntityBase)this.Object).PropertyRequestUpdate(obj, args);
        }

    }


}
