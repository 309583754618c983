/*
 * Base for design sub-entities. It adds destroy propagation, a circular-reference check run during
 * FixUp, interface binding, and template read/write hooks to SubEntity. The explicit interface
 * members only forward to virtual Impl and Core methods that subclasses override. The static
 * g_dicUpdatedDesignSubEntity is shared by all instances and is non-null only between
 * BeforeReadTemplate and AfterReadTemplate; DesignFrame uses it to drop repeated transform
 * notices.
 */
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using IXRANEX.Managed.Utility;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Design subentity.
	/// </summary>
	[System.Serializable]
	public abstract class DesignSubEntity : SubEntity, IInterface, ITemplateObject, IDesignSubEntity, IEntityRelation
	{
		/// <summary>
		/// Skip update symmetric.
		/// </summary>
		[System.NonSerialized]
		protected bool m_bSkipToUpdateSymmetric = false;

		/// <summary>
		/// DesignSubEntity
		/// </summary>
		protected DesignSubEntity()
		{
			m_bSkipToUpdateSymmetric = false;
		}

		/// <summary>
		/// DesignSubEntity
		/// </summary>		
		/// <param name="strProxyName">Proxy name.</param>
		/// <param name="strBuildInfo">Build information.</param>
		protected DesignSubEntity(string strProxyName, string strBuildInfo)
			: base(strProxyName, strBuildInfo)
		{
			m_bSkipToUpdateSymmetric = false;
		}

		/// <summary>
		/// DesignSubEntity.
		/// </summary>
		/// <param name="strName">Name.</param>
		protected DesignSubEntity(string strName)
			: base(strName)
		{
			m_bSkipToUpdateSymmetric = false;
		}

		/// <summary>
		/// LinkRequestDestroy.
		/// </summary>
		/// <param name="objNotifier">objNotifier.</param>
		/// <param name="arg">LinkEventArgs.</param>
		public override void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
		{
			DestroyEventArgs destroyArgs = null;

			// There are two paths: a destroy wrapped as the inner argument, and the argument
			// itself being a destroy. Each forwards an update, marks a topology change and
			// forwards the destroy, but only for DESIGN or BOTH types and only when EventCore is
			// set.
			if ((arg != null) && (arg.InnerEventArgument != null))
			{
				destroyArgs = arg.InnerEventArgument as DestroyEventArgs;

				if ((destroyArgs != null) && (EventCore != null))
				{
					if (destroyArgs.Type == DestroyType.DESIGN || (DestroyType.BOTH == destroyArgs.Type))
					{
						raise_OnUpdate(this, destroyArgs);

						SetModified(ModifiedResult.ModifiedType.TOPOLOGY);

						raise_OnDestroy(this, destroyArgs);
					}
				}
			}

			destroyArgs = arg as DestroyEventArgs;

			if (null != destroyArgs)
			{
				IOwned owned = objNotifier as IOwned;

				// On the direct path, a notifier owned by this entity is ignored, so destroying
				// one of its own parts does not destroy the entity.
				if ((null == owned) || (owned.Owner != this))
				{
					if (EventCore != null)
					{
						if (destroyArgs.Type == DestroyType.DESIGN || (DestroyType.BOTH == destroyArgs.Type))
						{
							// Document is read before the update is raised, and that value is
							// passed to SetModified.
							Document doc = Document;

							raise_OnUpdate(this, arg);

							SetModified(ModifiedResult.ModifiedType.TOPOLOGY, doc);

							raise_OnDestroy(this, arg);
						}
					}
				}
			}

			base.LinkRequestDestroy(objNotifier, arg);
		}

		/// <summary>
		/// Set same value to the ObjectBase after Undo/Redo.
		/// </summary>
		/// <param name="ob">ObjectBase</param>
		/// <returns>true if same value, otherwise false.</returns>
		public override bool FixUp(ObjectBase ob)
		{
			// A circular link chain throws before the base FixUp runs.
			if (!CheckCircularReference())
			{
				throw new DFException(Resource.GetText("ID_INFORM_CircularReferenceSimpleMSG"));
			}

			return base.FixUp(ob);
		}

		/// <summary>
		/// Checks if circular reference
		/// </summary>
		/// <returns>If no circular reference, return true</returns>
		public bool CheckCircularReference()
		{
			// The entity passes itself as the target, so any link chain that leads back to it
			// yields false.
			return CheckCircularReferenceCore(this);
		}

		/// <summary>
		/// Checks circular reference
		/// </summary>
		/// <param name="dse">this</param>
		/// <returns>return true</returns>
		internal virtual bool CheckCircularReferenceCore(DesignSubEntity dse)
		{
			// With no override there are no links to follow, so no cycle is reported.
			return true;
		}  

		/// <summary>
		/// IsInterface
		/// </summary>
		public bool IsInterface
		{
			get
			{
				return IInterfaceImpl.IsInterface(this);
			}
			set
			{
				IInterfaceImpl.SetInterface(this, value);
			}
		}
		void IInterface.BindInterface(TMatrix matFrom, TMatrix matTo, IInterface itf)
		{
			BindInterfaceImpl(matFrom, matTo, itf);
		}

		/// <summary>
		/// BindInterfaceImpl
		/// </summary>
		/// <param name="matFrom">matFrom</param>
		/// <param name="matTo">matTo</param>
		/// <param name="itf">Interface</param>
		protected virtual void BindInterfaceImpl(TMatrix matFrom, TMatrix matTo, IInterface itf)
		{
			try
			{
				raise_OnUpdate(this, new LinkEventArgs(NotifyReason.INTERFACE_BIND));
			}
			catch (System.Exception e)
			{
				// The rethrown exception is a plain Exception carrying only the original message.
				throw new System.Exception(e.Message);
			}
		}

		void ITemplateObject.ReadTemplate(XmlReader reader)
		{
			ReadTemplateImpl(reader);
		}
		void ITemplateObject.WriteTemplate(XmlWriter writer)
		{
			WriteTemplateImpl(writer);
		}
		bool ITemplateObject.IsReadAndWrite()
		{
			return true;
		}

		bool ITemplateObject.SkipToUpdateSymmetric()
		{
			return m_bSkipToUpdateSymmetric;
		}

		void ITemplateObject.BeforeReadTemplate()
        {
            // Opens the window in which derived LinkRequestUpdate code records and filters
            // repeated updates; AfterReadTemplate closes it by setting null.
            g_dicUpdatedDesignSubEntity = new Dictionary<DesignSubEntity, object>();
        }

        void ITemplateObject.AfterReadTemplate()
        {
            g_dicUpdatedDesignSubEntity = null;
        }

		IEnumerable<ObjectBase> IEntityRelation.GetChildList()
		{
			// The children are the objects registered as destroy targets on this entity's event
			// core.
			return UntypedEventCore.GetInvocationDestroyTargetList();
		}

        public static Dictionary<DesignSubEntity, object> g_dicUpdatedDesignSubEntity;
    }
}
