using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// IInterface 인터페이스를 구현한 클래스를 만들 때 사용합니다.
	/// </summary>
	/// <remarks>
	/// 	<para>
	/// 이 클래스를 상속할 필요는 없으며,
	/// <see cref="IInterface"/>를 상속 받은 클래스는 다음과 같이 호출하면 됩니다.
	/// </para>
	/// 
	/// <example>
	/// class ObjectBase : IInterface {
	///	 bool IInterface.IsInterface
	///	 {
	///		 get {
	///			 return IInterfaceImpl.IsInterface(this);
	///		 }
	///	 }
	///	 void IInterface.SetInterface(bool bSet) {
	///		 IInterfaceImpl.SetInterface(this, bSet);
	///	 }
	/// }
	/// </example>
	/// 
	///	<para>
	/// IInterface 인터페이스 구현부를 ObjectBase 클래스에서 정의하면 
	/// 모든 서브 클래스에서 명시적으로 정의해줘야 하기 때문에
	/// IInterfaceImpl 클래스로 구현부를 분리해 놓았습니다.
	///	</para>
	/// </remarks>
	public class IInterfaceImpl
	{
		/// <summary>
		/// 인터페이스에 등록된 object인지 판별하는 함수
		/// </summary>
		public static bool IsInterface(IInterface itf)
		{
			// Non-null input must be an ObjectBase or the cast throws. An object with no document,
			// or in a document without interface support, is never an interface.
			if (itf == null)
			{
				throw new ArgumentNullException();
			}

			ObjectBase ob = (ObjectBase)itf;

			Document doc = ob.Document;
			if (doc == null)
			{
				return false;
			}

			IInterfaceSupport support = doc as IInterfaceSupport;
			if (support == null)
			{
				return false;
			}

			return support.Interfaces.IsInterface(itf);
		}

		/// <summary>
		/// 인터페이스에 등록하는 함수
		/// </summary>
		public static void SetInterface(IInterface itfOb, bool bSet)
		{
			// Does nothing if there is no document or interface support.
			if (itfOb == null)
			{
				throw new ArgumentNullException();
			}

			ObjectBase ob = (ObjectBase)itfOb;

			Document doc = ob.Document;
			if (doc == null)
			{
				return;
			}

			IInterfaceSupport support = doc as IInterfaceSupport;
			if (support == null)
			{
				return;
			}

			if (bSet)
			{
				support.Interfaces.AddInterface(itfOb);
			}
			else
			{
				support.Interfaces.RemoveInterface(itfOb);
			}

			//리소스 뷰를 갱신하기 위해 업데이트 명령을 날립니다.
			if (ob is SubEntity && ob.ObjectState != ObjectStateType.Init)
			{
				ob.raise_OnUpdate(ob, new LinkEventArgs(NotifyReason.INTF_SUPPORT));
			}
		}
	}
}
