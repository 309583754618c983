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
			LinkedList<Reference> lst = new LinkedList<Reference>();
			foreach (ObjectBase ob in assembly.OriginalDocument.Children)
			{
				IReferencable referencable = ob as IReferencable;
				if (null != referencable && referencable.Referencable)
					referencable.MakeReference(lst);
			}
			foreach (Reference refer in lst)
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
			foreach (Child<Reference, Update> child in m_lstReference)
			{
				INamed named = child.Object.Object as INamed;
				if (null != named && named.Name == strName)
					return child.Object;
			}
			return null;
		}

		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			raise_OnUpdate(objNotifier, arg);
			base.LinkRequestUpdate(objNotifier, arg);
		}
	}
}
