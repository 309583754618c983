/*
 * Contract with a single parameterless ChangeData method for implementers to supply.
 */
namespace IXRANEX.Managed
{
    public interface IChangeData
    {
        void ChangeData();
    }
}
