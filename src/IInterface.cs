/*
 * Settable interface flag plus BindInterface, which takes two matrices and another implementer.
 */
using IXRANEX.Managed.Forms;

namespace IXRANEX.Managed
{
    public interface IInterface
    {
        bool IsInterface { get; set; }
        void BindInterface(TMatrix matFrom, TMatrix matTo, IInterface itf);
    }
}
