using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// The layers of a model document.
	/// </summary>
	[Serializable]
	public class LayerManager
	{
		public Layer ActiveLayer { get; } = new Layer("Active");

		public Layer HiddenLayer { get; } = new Layer("Hidden");
	}
}
