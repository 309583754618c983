/*
 * Exposes an array of InstanceContainer.InterfaceTable entries as a read-only property.
 */
namespace IXRANEX.Managed
{
    public interface IInterfaceTable
    {
        InstanceContainer.InterfaceTable[] InterfaceTables { get; }
    }
}
