using System;
using System.Collections.Generic;

namespace IXRANEX.Managed
{
	/// <summary>
	/// An assembly placed by a transform: the references of the model's objects, owned as
	/// children. Their notices reach the instance's owner with the reference as sender.
	/// </summary>
	[Serializable]
	public class Instance : ObjectBase
	{
		private readonly Assembly m_assembly;

		private readonly Child<TransformBase, Update> m_transf;

		private readonly List<Child<Reference, Update>> m_lstReference = new List<Child<Reference, Update>>();

		public Instance(Assembly assembly, TransformBase transf)
		{
			m_assembly = assembly;
			m_transf = new Child<TransformBase, Update>(this, transf);
			// The instance subscribes to each reference before anything else can, so it hears a
			// reference's notices first (InstanceContainer drops a table before the table clears it).
			foreach (Reference refer in assembly.References)
				m_lstReference.Add(new Child<Reference, Update>(this, refer));
		}

		public Reference[] References
		{
			get { return m_lstReference.ConvertAll(c => c.Object).ToArray(); }
		}

		public Assembly Assembly
		{
			get { return m_assembly; }
		}

		public TransformBase Transformation
		{
			get { return m_transf.Object; }
			set { m_transf.Object = value; }
		}

		/// <summary>
		/// The reference to the model's object of that name.
		/// </summary>
		public ObjectBase FindLocal(string strName)
		{
			return Find(r => INamedImpl.HasName(r.Object, strName));
		}

		/// <summary>
		/// The first reference that matches, or null.
		/// </summary>
		internal Reference Find(Predicate<Reference> match)
		{
			Child<Reference, Update> child = m_lstReference.Find(c => match(c.Object));
			return null == child ? null : child.Object;
		}

		/// <summary>
		/// Passes every notice of a reference (a destroyed target arrives as LINK_DESTROY) and of
		/// the placement on to the owner, with the notifier as sender.
		/// </summary>
		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			raise_OnUpdate(objNotifier, arg);
			base.LinkRequestUpdate(objNotifier, arg);
		}
	}
}
