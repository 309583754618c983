using System.Collections.Generic;

namespace IXRANEX.Managed
{
	/// <summary>
	/// What a link container needs of the links it owns.
	/// </summary>
	internal interface ILinkBase
	{
		LinkContainer Target { get; set; }
		ILinkContainer LinkOwner { set; }
		void Register();
		void OwnerDestroyed();
		void SetModifiedLink();
		void ClearBeforeDeserialize();
		void GetChilds(HashSet<ILinkContainer> lstObjs);
		IEnumerable<IObject> GetFirstDesignEntities();
	}
}
