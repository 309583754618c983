/*
 * Exposes one read-only Splines value, typed only as object.
 */
namespace IXRANEX.Managed
{
    public interface IForcePropertyDocument
    {
        object Splines { get; }
    }
}
