/*
 * Declares what a model navigator entry supplies; after an undo or redo, each 3D document child's
 * information string goes to its document.
 */
namespace IXRANEX.Managed
{
	/// <summary>
	/// An entry of the model navigator.
	/// </summary>
	public interface INavigatorItem
	{
		/// <summary>
		/// Returning null leaves this entry out of the refresh after undo or redo.
		/// </summary>
		string GetModelNavigatorInformation();
		bool GetModelNavigatorInformationImpl(System.Xml.XmlDocument xmlDom, System.Xml.XmlElement xmlEle, bool bHasChild);
		bool GetModelNavigatorInformationBase(System.Xml.XmlDocument xmlDom, System.Xml.XmlElement xmlEle, bool bHasChild);
		string GetModelNavigateorRenameRemoveInfo();
	}
}
