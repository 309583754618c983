/*
 * Exposes an InterfaceManager and an Initialize method for implementers to provide.
 */
using IXRANEX.Managed;
using IXRANEX.Managed.Utility;

namespace IXRANEX.Managed
{
    public interface IInterfaceSupport
    {
        InterfaceManager Interfaces { get; }
        void Initialize();
    }
}
