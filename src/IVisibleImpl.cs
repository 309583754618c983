using System.Runtime.CompilerServices;

namespace IXRANEX.Managed
{
	/// <summary>
	/// The layer of each object; an object on no layer gives null.
	/// </summary>
	public static class IVisibleImpl
	{
		private static readonly ConditionalWeakTable<IVisible, Layer> g_layers = new ConditionalWeakTable<IVisible, Layer>();

		public static Layer GetLayer(IVisible ob)
		{
			Layer layer;
			return g_layers.TryGetValue(ob, out layer) ? layer : null;
		}

		public static void SetLayer(IVisible ob, Layer layer)
		{
			g_layers.Remove(ob);
			if (null != layer)
				g_layers.Add(ob, layer);
		}
	}
}
