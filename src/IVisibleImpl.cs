namespace IXRANEX.Managed
{
	/// <summary>
	/// The layer of an object is part of its state; an object on no layer gives null.
	/// </summary>
	public static class IVisibleImpl
	{
		public static Layer GetLayer(IVisible ob)
		{
			return ((ObjectBase)ob).m_layer;
		}

		public static void SetLayer(IVisible ob, Layer layer)
		{
			((ObjectBase)ob).m_layer = layer;
		}
	}
}
