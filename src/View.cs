namespace IXRANEX.Managed
{
	/// <summary>
	/// A view of a document in a window of the host.
	/// </summary>
	public abstract class View
	{
		protected View(Document doc)
		{
			Document = doc;
		}

		public Document Document { get; private set; }

		public abstract void Close();

		public abstract void Resize(int nWidth, int nHeight);
	}
}
