/*
 * Internal contract exposing three handlers, for destroy requests and for being added to or
 * removed from a document, plus DestroyIfChild, whose parameters match an
 * EventHandler<LinkEventArgs> callback.
 */
using System;
using IXRANEX.Managed;
using IXRANEX.Managed.Utility;
using IXRANEX.Managed.Controls;

namespace IXRANEX.Managed
{
    internal interface IProperty
    {
        EventHandler<LinkEventArgs> EntityRequestPropertyDestroy { get; }
        EventHandler<AddToDocEventArgs> PropertyAddedToDocEventHandler { get; }
        EventHandler<RemoveFromDocEventArgs> PropertyRemovedFromDocEventHandler { get; }

        void DestroyIfChild(object ob, LinkEventArgs arg);
    }
}
