/*
 * Declares one read-only string, ReferenceType, for implementing argument types.
 */
namespace IXRANEX.Managed.DAFUL
{
    public interface IArgument
    {
        string ReferenceType { get; }
    }
}
