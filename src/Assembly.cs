using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// The references of a model, made to be placed as one instance: one reference list per
	/// assembly, for each referencable object of the document (each adds its nested ones). A
	/// saved assembly keeps its model by path, as a file property is kept: relative to the saved
	/// file, opened again on load, a missing file failing the load. An undo snapshot keeps the
	/// assembly itself.
	/// </summary>
	[Serializable]
	public class Assembly : ISerializable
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

		protected Assembly(SerializationInfo info, StreamingContext context)
		{
			OriginalDocument = Document.TryOpen(info.GetString("Path"), ((LoadSerializeContext)context.Context).DirectoryName, false);
			if (null == OriginalDocument)
				throw new FileNotFoundException();
			m_lstReference = (List<Reference>)info.GetValue("References", typeof(List<Reference>));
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

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			UndoRedoSerializeContext undo = context.Context as UndoRedoSerializeContext;
			if (null != undo)
			{
				undo.Hold(this, info);
				return;
			}
			info.AddValue("Path", Utility.Path.GetRelativePath(OriginalDocument.FilePath, ((SaveSerializeContext)context.Context).DirectoryName));
			info.AddValue("References", m_lstReference);
		}
	}
}
