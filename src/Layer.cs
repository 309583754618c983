using System;
using System.Runtime.Serialization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A layer that objects are drawn on. An undo snapshot keeps the layer itself.
	/// </summary>
	[Serializable]
	public class Layer : ISerializable
	{
		public Layer(string strName)
		{
			Name = strName;
		}

		protected Layer(SerializationInfo info, StreamingContext context)
		{
			Name = info.GetString("Name");
		}

		public string Name { get; private set; }

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			UndoRedoSerializeContext undo = context.Context as UndoRedoSerializeContext;
			if (null != undo)
				undo.Hold(this, info);
			else
				info.AddValue("Name", Name);
		}
	}
}
