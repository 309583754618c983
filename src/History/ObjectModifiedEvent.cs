using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using IXRANEX.Managed.Utility;

namespace IXRANEX.Managed.History
{
	/// <summary>
	/// The state of an object before a change, binary serialized with an UndoRedoSerializeContext
	/// (links as keys), and whether the object was then a child of its document. Undo and redo
	/// swap it with the live state, then run the object's FixUp with the state it had before.
	/// </summary>
	internal class ObjectModifiedEvent : IHistoryEvent
	{
		private readonly LinkContainer m_target;

		private readonly Document m_doc;

		private byte[] m_arState;

		private bool m_bInDocument;

		/// <summary>
		/// What the stored state names by key or holds by place.
		/// </summary>
		private UndoRedoSerializeContext m_context;

		private ObjectModifiedEvent(LinkContainer target, Document doc)
		{
			m_target = target;
			m_doc = doc;
			m_context = Capture(target, out m_arState);
			m_bInDocument = target.Owner == doc;
		}

		public LinkContainer Target
		{
			get { return m_target; }
		}

		public string Name
		{
			get { return GetType().Name; }
		}

		public IUpdateDocAddOn[] Addons
		{
			get { return null; }
		}

		/// <summary>
		/// Adds the state of lc and then of the objects it owns to the step, each once. An owned
		/// container that is no object (has no key) is held in its owner's state.
		/// </summary>
		public static void Record(LinkContainer lc, Document doc, HistoryStep step)
		{
			if (lc is Document || !step.Snapshots.Add(lc))
				return;
			step.Events.Add(new ObjectModifiedEvent(lc, doc));
			RecordOwned(lc, doc, step);
		}

		private static void RecordOwned(LinkContainer lc, Document doc, HistoryStep step)
		{
			foreach (ILinkBase link in lc.m_links.ToArray())
			{
				LinkContainer child = link.Target;
				if (null == child || child.Owner != lc)
					continue;
				if (child is ObjectBase)
					Record(child, doc, step);
				else
					RecordOwned(child, doc, step);
			}
		}

		public void Undo()
		{
			Swap();
		}

		public void Redo()
		{
			Swap();
		}

		private static BinaryFormatter Formatter(UndoRedoSerializeContext context)
		{
			return new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone, context));
		}

		private static UndoRedoSerializeContext Capture(LinkContainer lc, out byte[] arState)
		{
			UndoRedoSerializeContext context = new UndoRedoSerializeContext();
			using (MemoryStream stm = new MemoryStream())
			{
				Formatter(context).Serialize(stm, lc);
				arState = stm.ToArray();
			}
			return context;
		}

		/// <summary>
		/// A detached copy of a stored state; its links name the live objects but are not hooked up.
		/// </summary>
		private static LinkContainer Read(byte[] arState, UndoRedoSerializeContext context)
		{
			using (MemoryStream stm = new MemoryStream(arState))
				return (LinkContainer)Formatter(context).Deserialize(stm);
		}

		/// <summary>
		/// A detached copy of the state ob has now.
		/// </summary>
		internal static ObjectBase Copy(ObjectBase ob)
		{
			byte[] arState;
			UndoRedoSerializeContext context = Capture(ob, out arState);
			return (ObjectBase)Read(arState, context);
		}

		/// <summary>
		/// Restores the stored state after the live links are cleared, and stores the live one.
		/// A state whose links lead back to the object is refused before anything changes. A
		/// value that changed is told to the object's listeners the way a change is.
		/// </summary>
		private void Swap()
		{
			LinkContainer image = Read(m_arState, m_context);
			if (ClosesLoop(image))
				throw new DFException(Resource.GetText("ID_INFORM_CircularReferenceSimpleMSG"));
			byte[] arState;
			UndoRedoSerializeContext context = Capture(m_target, out arState);
			bool bInDocument = m_target.Owner == m_doc;
			NotifyReason reason;
			object obValue = Value(m_target, out reason);

			foreach (ILinkBase link in m_target.m_links.ToArray())
			{
				link.ClearBeforeDeserialize();
				link.Target = null;
			}
			MemberInfo[] arMembers = FormatterServices.GetSerializableMembers(m_target.GetType());
			ObjectEventCore core = m_target.m_core;
			LinkContainer owner = m_target.Owner;
			object[] arData = FormatterServices.GetObjectData(image, arMembers);
			for (int i = 0; i < arMembers.Length; i++)
				((FieldInfo)arMembers[i]).SetValue(m_target, arData[i]);
			m_target.m_core = core;
			m_target.SetOwner(owner);
			foreach (ILinkBase link in m_target.m_links)
				link.LinkOwner = m_target;
			ObjectBase ob = m_target as ObjectBase;
			if (null == ob || ObjectStateType.DELETE != ob.ObjectState)
				Hook(m_target);

			if (m_bInDocument && m_target.Owner != m_doc)
				m_doc.Add(ob);
			else if (!m_bInDocument && m_target.Owner == m_doc)
				m_doc.LinkRequestDestroy(ob, null);

			m_arState = arState;
			m_context = context;
			m_bInDocument = bInDocument;
			if (null != ob)
				ob.FixUp((ObjectBase)Read(arState, context));
			if (!Equals(obValue, Value(m_target, out reason)))
				m_target.raise_OnUpdate(m_target, new LinkEventArgs(reason));
		}

		/// <summary>
		/// Hooks up the links of a restored container, and the containers its state holds itself.
		/// </summary>
		private static void Hook(LinkContainer lc)
		{
			lc.Deserialized(null);
			foreach (ILinkBase link in lc.m_links)
			{
				LinkContainer child = link.Target;
				if (null != child && child.m_bSnapshot)
				{
					child.m_bSnapshot = false;
					Hook(child);
				}
			}
		}

		/// <summary>
		/// True when the design entities the state links to lead, through their links, back to
		/// the object: restoring it would close a loop.
		/// </summary>
		private bool ClosesLoop(LinkContainer image)
		{
			Stack<ILinkContainer> stkTodo = new Stack<ILinkContainer>();
			foreach (ILinkBase link in image.m_links)
			{
				foreach (IObject ob in link.GetFirstDesignEntities())
					stkTodo.Push((ILinkContainer)ob);
			}
			HashSet<ILinkContainer> setSeen = new HashSet<ILinkContainer>();
			while (0 < stkTodo.Count)
			{
				ILinkContainer lc = stkTodo.Pop();
				if (lc == m_target)
					return true;
				if (!setSeen.Add(lc))
					continue;
				HashSet<ILinkContainer> setChilds = new HashSet<ILinkContainer>();
				foreach (ILinkBase link in ((LinkContainer)lc).m_links)
					link.GetChilds(setChilds);
				foreach (ILinkContainer child in setChilds)
					stkTodo.Push(child);
			}
			return false;
		}

		/// <summary>
		/// The value whose change the object tells, and the reason it tells it with: a variable's
		/// number (DimensionChanged), a placement (Transform), a point term's position
		/// (DimensionChanged); null for other objects.
		/// </summary>
		private static object Value(LinkContainer lc, out NotifyReason reason)
		{
			reason = NotifyReason.DimensionChanged;
			if (lc is Variable)
				return ((Variable)lc).Value;
			if (lc is IVariable)
				return ((IVariable)lc).Value;
			if (lc is ITransform)
			{
				reason = NotifyReason.Transform;
				return ((ITransform)lc).TransformationMatrix;
			}
			return lc is IPoint ? ((IPoint)lc).Position : null;
		}
	}
}
