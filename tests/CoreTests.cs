/*
 * Tests core model behaviour. VariableMatrix text output and out-of-range reads are checked first.
 * Attributes are expected to take and release ownership of sub-entities. A link should relay only
 * its current target's updates, keeping the sender given. Destroying an owner should destroy its
 * child once, with exactly one notice to anything linked to it.
 */
using System;
using System.Collections.Generic;
using Xunit;

// The model keeps process-wide state (the template update map, history sessions, licence
// requests), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXRANEX.Managed.Tests
{
	public class CoreTests
	{
		/// <summary>
		/// A container a caller would write: it records what its links tell it.
		/// </summary>
		private class Listener : LinkContainer
		{
			/// <summary>
			/// Records each notification's sender and reason in arrival order, so asserts can check
			/// both and the count.
			/// </summary>
			public readonly List<Tuple<object, NotifyReason>> Heard = new List<Tuple<object, NotifyReason>>();

			public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
			{
				Heard.Add(Tuple.Create(objNotifier, arg.Reason));
			}
		}

		[Fact]
		public void VariableMatrixReadsWritesAndIgnoresOutOfRange()
		{
			VariableMatrix m = new VariableMatrix(2, 2);
			Assert.Equal("0, 0, 0, 0", m.GetAllValue());
			m.SetData(new Variable(5.0), 1, 0);
			// The 5 set at (1, 0) shows up as the third of the four listed values.
			Assert.Equal("0, 0, 5, 0", m.GetAllValue());
			// Index 2 lies outside the 2×2 matrix; the result is null, not an exception.
			Assert.Null(m.GetVariable(2, 0));
		}

		[Fact]
		public void AttributesOwnTheirSubEntitiesAndStopAtANullOne()
		{
			DesignVariable a = new DesignVariable("A");
			AttributeMultiSubEntity<DesignVariable> multi = new AttributeMultiSubEntity<DesignVariable>();
			// Assignment stops at the null element, yet a is already stored and owned, as the next
			// two asserts show.
			Exception ex = Assert.Throws<Exception>(() => multi.SubEntities = new DesignVariable[] { a, null });
			Assert.Equal("SubEntity is null.", ex.Message);
			Assert.Equal(new[] { a }, multi.SubEntities);
			Assert.Same(multi, a.Owner);

			DesignVariable b = new DesignVariable("B");
			AttributeSubEntity<DesignVariable> single = new AttributeSubEntity<DesignVariable>(b);
			Assert.Same(single, b.Owner);
			single.SubEntityValue = a;
			// Replacing the sub-entity clears the old one's Owner.
			Assert.Null(b.Owner);
		}

		[Fact]
		public void LinkFollowsOnlyItsCurrentTargetWithTheSenderGiven()
		{
			Listener owner = new Listener();
			DesignVariable a = new DesignVariable("A");
			DesignVariable b = new DesignVariable("B");
			Link<ObjectBase, LinkContainer.Update, LinkContainer.None, LinkContainer.None> link =
				new Link<ObjectBase, LinkContainer.Update, LinkContainer.None, LinkContainer.None>(owner, a);
			link.Object = b;
			// a is no longer the target, so this update must not reach owner.
			a.raise_OnUpdate(a, new LinkEventArgs(NotifyReason.Changed));
			b.raise_OnUpdate(owner, new LinkEventArgs(NotifyReason.UPDATED));
			Assert.Equal(new[] { Tuple.Create((object)owner, NotifyReason.UPDATED) }, owner.Heard);
			Assert.Same(b, ObjectBase.GetObjectByKey(b.Key));
		}

		[Fact]
		public void DestroyingAnOwnerDestroysItsChildrenOnce()
		{
			Listener watcher = new Listener();
			DesignPoint owner = new DesignPoint("P1");
			PointBase point = owner.Point;
			new Link<ObjectBase, LinkContainer.None, LinkContainer.Update, LinkContainer.None>(watcher, point);
			// The second call must add no further notice.
			owner.DestroyObject();
			owner.DestroyObject();
			Assert.Equal(ObjectStateType.DELETE, point.ObjectState);
			Assert.Single(watcher.Heard);
			Assert.Equal(NotifyReason.LINK_DESTROY, watcher.Heard[0].Item2);
		}
	}
}
