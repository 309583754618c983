/*
 * Contract letting an implementer switch itself to a given Unit through ChangeUnit.
 */
using IXRANEX.Managed;
using IXRANEX.Managed.Controls;

namespace IXRANEX.Managed
{
    public interface IUnitChange
    {
        void ChangeUnit(Unit unit);
    }
}
