/*
 * Undo and redo history events for adding and removing interfaces: each event keeps an XML string
 * and replays it into the owning Document3D through AddInterface or RemoveInterface. The add event
 * removes on undo and adds on redo, and the remove event does the reverse. The static helpers
 * check their arguments and push a new event to the document's history only when
 * DocumentCategoryAddRemoveEventBase reports that events are available.
 */
using System;
using System.Collections.Generic;

using IXRANEX.Managed.Render;
using IXRANEX.Managed.History;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Common base holding the XML that describes one interface change; Add and Remove apply it to
	/// the owning document, which must be a Document3D.
	/// </summary>
	public abstract class InterfaceEvent : DocumentSimpleValueModifiedEvent<List<InterfaceManager.InterfaceInfoForUndo>>
	{
		#region -----member variables-----
		/// <summary>
		/// Passed unchanged to Document3D.AddInterface or RemoveInterface.
		/// </summary>
		private string m_strXML;
		#endregion
		
		#region -----Constructor-----
		public InterfaceEvent(Document doc, object obj, string strPropertyName, object objTarget, object objParam, DocumentSimpleValueModifiedEvent<List<InterfaceManager.InterfaceInfoForUndo>>.PostExecuteCallback delPostExecute, string strXML)
			: base(doc, obj, strPropertyName, objTarget, objParam, delPostExecute)
		{
			m_strXML = strXML;
		}
		#endregion

		#region -----methods-----
		protected void Add()
		{
			object[] o = m_objParam as object[];
			string strName = o[0] as string;
			ObjectBase obFrom = base.m_obj as ObjectBase;
			Document3D docObject = base.m_doc as Document3D;
			docObject.AddInterface(m_strXML);
		}

		protected void Remove()
		{
			object[] o = m_objParam as object[];
			string strName = o[0] as string;
			ObjectBase obFrom = base.m_obj as ObjectBase;
			Document3D docObject = base.m_doc as Document3D;
			docObject.RemoveInterface(m_strXML);
		}
		#endregion
	}
	/// <summary>
	/// Undo/Redo 이벤트를 등록시키는 부분인 InterfaceAddEvent
	/// 생성자, AfterUndo/AfterRedo 오버라이드, 
	/// 마지막으로 이벤트를 등록시키는 InterfaceAddEventModified 정적 함수 
	/// </summary>
	public class InterfaceAddEvent : InterfaceEvent
	{
		#region -----Constructor-----
		public InterfaceAddEvent(Document doc, object obj, string strPropertyName, object objTarget, object objParam, DocumentSimpleValueModifiedEvent<List<InterfaceManager.InterfaceInfoForUndo>>.PostExecuteCallback delPostExecute, string strXML)
			: base(doc, obj, strPropertyName, objTarget, objParam, delPostExecute, strXML)
		{
		}
		#endregion

		#region -----event handler-----
		/// <summary>
		/// Runs the base undo first, then takes the interface out again, since undoing an add means
		/// removing it.
		/// </summary>
		protected override void AfterUndo(HistoryEventArgs args)
		{
			base.AfterUndo(args);
			Remove();
		}

		protected override void AfterRedo(HistoryEventArgs args)
		{
			base.AfterRedo(args);
			Add();
		}
		#endregion

		#region -----singleton function-----
		/// <summary>
		/// Throws for a null document or target object, or for an empty property name, even when
		/// history is unavailable; the event is recorded only when the document accepts events.
		/// </summary>
		internal static void InterfaceAddEventModified(Document doc, object obj, string strPropertyName, object objTarget, object objParam, DocumentSimpleValueModifiedEvent<List<InterfaceManager.InterfaceInfoForUndo>>.PostExecuteCallback delPostExecute, string strXML)
		{
			if (doc == null)
			{
				throw new ArgumentNullException("doc");
			}

			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			if (string.IsNullOrEmpty(strPropertyName))
			{
				throw new ArgumentNullException("strPropertyName");
			}

			if (DocumentCategoryAddRemoveEventBase.IsAvailableEvent(doc) == true)
			{
				DocumentCategoryAddRemoveEventBase.AddEventCore(doc, new InterfaceAddEvent(doc, obj, strPropertyName, objTarget, objParam, delPostExecute, strXML));	
			}
		}
		#endregion
	}
	/// <summary>
	/// Undo/Redo 이벤트를 등록시키는 InterfaceRemoveEvent
	/// 생성자, AfterUndo/AfterRedo 오버라이드, 
	/// 마지막으로 이벤트를 등록시키는 InterfaceRemoveEventModified 정적 함수 
	/// </summary>
	public class InterfaceRemoveEvent : InterfaceEvent
	{
		#region -----Constructor-----
		public InterfaceRemoveEvent(Document doc, object obj, string strPropertyName, object objTarget, object objParam, DocumentSimpleValueModifiedEvent<List<InterfaceManager.InterfaceInfoForUndo>>.PostExecuteCallback delPostExecute, string strXML)
			: base(doc, obj, strPropertyName, objTarget, objParam, delPostExecute, strXML)
		{
		}
		#endregion

		#region -----event handler-----
		/// <summary>
		/// Undoing a removal adds the interface back from the stored XML.
		/// </summary>
		protected override void AfterUndo(HistoryEventArgs args)
		{
			base.AfterUndo(args);
			Add();
		}

		protected override void AfterRedo(HistoryEventArgs args)
		{
			base.AfterRedo(args);
			Remove();
		}
		#endregion

		#region -----singleton function-----
		/// <summary>
		/// Uses the same argument checks and history gate as InterfaceAddEventModified, but records
		/// a removal event.
		/// </summary>
		internal static void InterfaceRemoveEventModified(Document doc, object obj, string strPropertyName, object objTarget, object objParam, DocumentSimpleValueModifiedEvent<List<InterfaceManager.InterfaceInfoForUndo>>.PostExecuteCallback delPostExecute, string strXML)
		{
			if (doc == null)
			{
				throw new ArgumentNullException("doc");
			}

			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			if (string.IsNullOrEmpty(strPropertyName))
			{
				throw new ArgumentNullException("strPropertyName");
			}

			if (DocumentCategoryAddRemoveEventBase.IsAvailableEvent(doc) == true)
			{
				DocumentCategoryAddRemoveEventBase.AddEventCore(doc, new InterfaceRemoveEvent(doc, obj, strPropertyName, objTarget, objParam, delPostExecute, strXML));
			}

		}
		#endregion
	}
}
