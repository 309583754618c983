/*
 * Internal contract holding one settable Property reference for helper implementations.
 */
using IXRANEX.Managed;
using IXRANEX.Managed.Utility;
using IXRANEX.Managed.Controls;

namespace IXRANEX.Managed
{
    internal interface IPropertyHelper
    {
        Property Property { get; set; }
    }
}
