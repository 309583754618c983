/*
 * Exposes a Property, the ObjectBase owning it, and a name-keyed dictionary of DesignVariable
 * objects.
 */
using IXRANEX.Managed.Collections;

namespace IXRANEX.Managed
{
    public interface IPropertyDocument
    {
        Property Property { get; }
        ObjectBase PropertyOwner { get; }
        NamedObjectDictionary<DesignVariable> DesignVariables { get; }
    }
}
