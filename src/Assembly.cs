using System;
using System.Collections.Generic;

namespace IXRANEX.Managed
{
	/// <summary>
	/// The references of a model, made to be placed as one instance: one reference list per
	/// assembly, for each referencable object of the document (each adds its nested ones).
	/// </summary>
	[Serializable]
	public class Assembly
	{
		private readonly List<Reference> m_lstReference = new List<Reference>();

		public Assembly(Document doc)
		{
			OriginalDocument = doc;
			LinkedList<Reference> lst = new LinkedList<Reference>();
			foreach (ObjectBase ob in doc.Children)
			{
				IReferencable referencable = ob as IReferencable;
				if (null != referencable && referencable.Referencable)
					referencable.MakeReference(lst);
			}
			m_lstReference.AddRange(lst);
		}

		public Document OriginalDocument { get; private set; }

		/// <summary>
		/// The references in the order the objects made them; the instance placing this assembly
		/// owns them.
		/// </summary>
		public Reference[] References
		{
			get { return m_lstReference.ToArray(); }
		}
	}
}
