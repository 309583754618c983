using System;
using System.Collections.Generic;

using IXRANEX.Managed.Operation;
using IXRANEX.Managed.Render;
using IXRANEX.Managed.Material;
using IXRANEX.Managed.License;
using IXRANEX.Managed.Symmetric;
using IXRANEX.Managed.Utility;
using IXRANEX.Managed.History;
using ToolkitStructure;

namespace IXRANEX.Managed
{
	/// <summary>
	/// CADOperation.
	/// </summary>
	public class CADOperation
	{
		/// <summary>
		/// SetShearModulusOp.
		/// </summary>
		public class SetShearModulusOp : OperationBase
		{
			/// <summary>
			/// ISO object.
			/// </summary>
			private ISO m_iso = null;

			/// <summary>
			/// If UseShearModulusWithUserInput is true.
			/// </summary>
			private bool m_bUseShearModulusWithUserInput = false;

			/// <summary>
			/// UserInput string.
			/// </summary>
			private string m_strShearModulus = string.Empty;

			/// <summary>
			/// SetShearModulusOp
			/// </summary>
			public SetShearModulusOp()
			{

			}
			/// <summary>
			/// SetShearModulusOp constructor.
			/// </summary>
			/// <param name="iso">ISO</param>
			/// <param name="bUseShearModulusWithUserInput">UseShearModulusWithUserInput.</param>
			/// <param name="strShearModulus">UserInput string.</param>
			public SetShearModulusOp(ISO iso, bool bUseShearModulusWithUserInput, string strShearModulus)
			{
				this.m_iso = iso;
				this.m_bUseShearModulusWithUserInput = bUseShearModulusWithUserInput;
				this.m_strShearModulus = strShearModulus;
			}

			/// <summary>
			/// Execute.
			/// </summary>
			public override void Execute()
			{
				// SetModified runs before either value changes, so the modification is recorded
				// against the state from before this edit.
				m_iso.SetModified(IXRANEX.Managed.ModifiedResult.ModifiedType.CHANGE, m_iso.Document);

                m_iso.UseShearModulusWithUserInput = m_bUseShearModulusWithUserInput;
                // The user input is kept as a string here and is not parsed in this operation.
                m_iso.ShearModulus.String = m_strShearModulus;
			}

			/// <summary>
			/// Name.
			/// </summary>
			public override string Name
			{
				get
				{
					return Utility.Resource.GetText("ID_OPERATION_Set_ShearModulus");
				}
			}

			/// <summary>
			/// IsHistoryMerge.
			/// </summary>
			public override bool IsHistoryMerge
			{
				get
				{
					// Merging lets consecutive shear modulus edits combine in the history.
					return true;
				}
			}
		}

		/// <summary>
		/// SetInterfaceNamesOp.
		/// </summary>
		public class SetInterfaceNamesOp : OperationBase
		{
			/// <summary>
			/// IInterfaceSupport object.
			/// </summary>
			private IInterfaceSupport m_isup = null;

			/// <summary>
			/// dictionary.
			/// </summary>
			private Dictionary<IInterface, List<string>> m_dic = null;


			/// <summary>
			/// SetInterfaceNamesOp
			/// </summary>
			public SetInterfaceNamesOp()
			{
			}

			/// <summary>
			/// SetInterfaceNamesOp constructor.
			/// </summary>
			public SetInterfaceNamesOp(IInterfaceSupport support, Dictionary<IInterface, List<string>> dic)
			{
				this.m_isup = support;
				this.m_dic = dic;
			}

			/// <summary>
			/// Execute.
			/// </summary>
			public override void Execute()
			{
				// The list for each interface key is passed on as given; a null dictionary throws
				// here.
				foreach (IInterface obj in m_dic.Keys)
				{
                    m_isup.Interfaces.SetInterfaceNames(obj, m_dic[obj]);
				}
			}

			/// <summary>
			/// Name.
			/// </summary>
			public override string Name
			{
				get
				{
					return Utility.Resource.GetText("ID_OPERATION_Set_InterfaceNames");
				}
			}		
		}

		/// <summary>
		/// SetMarkerTramsformOp.
		/// </summary>
		public class SetMarkerTramsformOp : OperationBase
		{
			/// <summary>
			/// DesignFrame.
			/// </summary>
			private DesignFrame m_df = null;

			/// <summary>
			/// TransformBase.
			/// </summary>
			private TransformBase m_tra = null;
		

			/// <summary>
			/// SetMarkerTramsformOp
			/// </summary>
			public SetMarkerTramsformOp()
			{
			}
			/// <summary>
			/// SetMarkerTramsformOp constructor.
			/// </summary>
			/// <param name="df">DesignFrame.</param>
			/// <param name="tra">TransformBase.</param>
			public SetMarkerTramsformOp(DesignFrame df, TransformBase tra)
			{
				m_df = df;
				m_tra = tra;
			}

			/// <summary>
			/// Execute.
			/// </summary>
			public override void Execute()
			{
				// This goes through the Transformation setter, which does nothing when the new
				// transform equals the current one by type, position and orientation.
				m_df.Transformation = m_tra;
			}

			/// <summary>
			/// Name.
			/// </summary>
			public override string Name
			{
				get
				{
					return Utility.Resource.GetText("ID_OPERATION_Set_MarkerTransform");
				}
			}

			/// <summary>
			/// IsHistoryMerge.
			/// </summary>
			public override bool IsHistoryMerge
			{
				get
				{
					return true;
				}
			}
		}



		/// <summary>
		/// SetShearModulus.
		/// </summary>
		/// <param name="iso">ISO</param>
		/// <param name="bUseShearModulusWithUserInput">UseShearModulusWithUserInput.</param>
		/// <param name="strShearModulus">UserInput string.</param>
		public static void SetShearModulus(ISO iso, bool bUseShearModulusWithUserInput, string strShearModulus)
		{
			SetShearModulusOp op = new SetShearModulusOp(iso, bUseShearModulusWithUserInput, strShearModulus);
			// All three helpers build the operation, skip clearing the temporary link container
			// and then wait for the session, so the caller returns only after Execute has run.
			op.SkipClearTemporaryLinkContainer = true;
			OperationBase.StartSessionAndWait(op);
		}       

		/// <summary>
		/// SetInterfaceNames.
		/// </summary>
		/// <param name="support">IInterfaceSupport object.</param>
		/// <param name="dic">dictionary.</param>
		public static void SetInterfaceNames(IInterfaceSupport support, Dictionary<IInterface, List<string>> dic)
		{
			SetInterfaceNamesOp op = new SetInterfaceNamesOp(support, dic);
			op.SkipClearTemporaryLinkContainer = true;
			OperationBase.StartSessionAndWait(op);
		}

		/// <summary>
		/// SetMarkerTramsform.
		/// </summary>
		/// <param name="df">DesignFrame.</param>
		/// <param name="tra">TransformBase.</param>
		public static void SetMarkerTramsform(DesignFrame df, TransformBase tra)
		{
			SetMarkerTramsformOp op = new SetMarkerTramsformOp(df, tra);
			op.SkipClearTemporaryLinkContainer = true;
			OperationBase.StartSessionAndWait(op);
		}	
	}
}
