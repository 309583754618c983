/*
 * Exposes a read-only target type name and a read-only Use flag.
 */
namespace IXRANEX.Managed
{
    public interface IEnableForSimulationScenario
    {
        string TargetType { get; }
        bool Use { get; }
    }
}
