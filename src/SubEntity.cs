/*
 * Base for named sub-entities. It stores a name and comment, keeps the enabled flag through
 * IEnableImpl, and builds XML descriptions for the model navigator. A rename fires the
 * name-modified event and an update carrying the old name, and the name is put back if that update
 * throws. FixUp repeats the rename notification when the restored object's name differs.
 */
using System;
using System.Xml;

using IXRANEX.Managed.History;

namespace IXRANEX.Managed
{
	/// <summary>
	/// SubEntity
	/// </summary>
	[System.Serializable]
	public abstract class SubEntity : Object<ObjectEventCore>, INamed, IEnable, INavigatorItem
	{
		/// <summary>
		/// Name.
		/// </summary>
		private string m_strName = null;
        
		/// <summary>
		/// Name.
		/// </summary>
		public virtual string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				// An unchanged name does nothing, and null and empty count as the same.
				if (m_strName == value)
				{
					return;
				}

				// null and empty cannot distinguish
				if ((string.IsNullOrEmpty(m_strName)) && (string.IsNullOrEmpty(value)))
				{
					return;
				}

				// The name-modified event fires only when there was a non-empty old name, so
				// giving an object its first name is silent.
				if (!string.IsNullOrEmpty(m_strName))
				{ 
					ObjectBaseNameModifiedEvent.ObjectBaseNameModified(this, m_strName, value);
				}

				string strTemp = m_strName;
				m_strName = value;
				try
				{
					// The update needs a non-empty old name, a non-null new name and an attached
					// Document. Example: renaming "A" to "B" in a document raises
					// NameChangedEventArgs("A"), while naming from "" to "B" raises nothing.
					if ((null != strTemp) && ("" != strTemp))
					{
						if (null != m_strName)
						{
							if (null != Document)
							{
								raise_OnUpdate(this, new NameChangedEventArgs(strTemp));
							}
						}
					}
				}
				catch (Exception)
				{
					// If an update listener throws, the old name is restored before the exception
					// goes on.
					m_strName = strTemp;
					throw;
				}
			}
		}

		/// <summary>
		/// FullName.
		/// </summary>
		public string FullName
		{
			get
			{
				return INamedImpl.GetFullName(this);
			}
		}

		/// <summary>
		/// NonSymmetricName.
		/// </summary>
		public string NonSymmetricName
		{
			get
			{
				return INamedImpl.GetNonSymmetricName(Name);
			}
		}

		/// <summary>
		/// Enabled.
		/// </summary>
		public virtual bool Enabled
		{
			get
			{
				return IEnableImpl.GetEnabled(this);
			}
			set
			{
				// Listeners are notified only on a real change, and not while the object is in
				// CREATE state.
				bool bEnabled = IEnableImpl.GetEnabled(this);

				if (bEnabled != value)
				{
					IEnableImpl.SetEnabled(this, value);

					if (ObjectState != ObjectStateType.CREATE)
					{
						raise_OnUpdate(this, new LinkEventArgs(NotifyReason.ENABLE));
					}
				}
			}
		}

		/// <summary>
		/// SubEntity
		/// </summary>
		protected SubEntity()
		{
		}

		/// <summary>
		/// SubEntity
		/// </summary>
		/// <param name="strProxyName">Proxy name.</param>
		/// <param name="strBuildInfo">Build information.</param>
		protected SubEntity(string strProxyName, string strBuildInfo)
			: base(strProxyName, strBuildInfo)
		{
		
		}

		/// <summary>
		/// SubEntity.
		/// </summary>
		/// <param name="strName">Name.</param>
		protected SubEntity(string strName)
		{
			// Goes through the Name setter; since the old name is null, no events are raised.
			Name = strName;
		}

		/// <summary>
		/// Initialize.
		/// </summary>
		/// <param name="factor">ConvertFactor</param>
		public override void Initialize(Unit.ConvertFactor factor)
		{
			base.Initialize(factor);
		}
      
		/// <summary>
		/// Comment.
		/// </summary>
		public string Comment
		{
			get
			{
				return m_strComment;
			}
			set
			{
				if (m_strComment != value)
				{
					// The object is marked modified before the comment changes. Listeners then get
					// an ENABLE update outside CREATE state.
					SetModified();
					m_strComment = value;

					if (ObjectState != ObjectStateType.CREATE)
					{
						raise_OnUpdate(this, new LinkEventArgs(NotifyReason.ENABLE));
					}
				}
			}
		}

		/// <summary>
		/// Comment.
		/// </summary>
		private string m_strComment = null;
		string INavigatorItem.GetModelNavigatorInformation()
		{
			// The root EntityInfo element is filled by the overridable Impl method, and the
			// document is returned as XML text.
			XmlDocument xDoc = new System.Xml.XmlDocument();
			XmlElement xEle = xDoc.CreateElement("EntityInfo");
			xDoc.AppendChild(xEle);
			GetModelNavigatorInformationImpl(xDoc, xEle, true);	
			return xDoc.OuterXml;
		}
		bool INavigatorItem.GetModelNavigatorInformationImpl(XmlDocument xmlDom, XmlElement xmlEle, bool bHasChild)
		{
			return GetModelNavigatorInformationImpl(xmlDom, xmlEle, bHasChild);
		}
		bool INavigatorItem.GetModelNavigatorInformationBase(XmlDocument xmlDom, XmlElement xmlEle, bool bHasChild)
		{
			string strTypeString = GetType().ToString();
			// Returns false at the first missing value; attributes already set stay on the
			// element.
			if (null == Name || Name.Equals(string.Empty))
			{
				return false;
			}
			xmlEle.SetAttribute("name", Name);
			if (null == FullName || FullName.Equals(string.Empty))
			{
				return false;
			}
			xmlEle.SetAttribute("full_name", FullName);
			if (null == strTypeString || strTypeString.Equals(string.Empty))
			{
				return false;
			}
			xmlEle.SetAttribute("type", strTypeString);
			xmlEle.SetAttribute("use_name", "name");

			string strKey = "0x" + Key.ToUInt64().ToString("X");
			if (null == strKey || strKey.Equals(string.Empty))
			{
				return false;
			}
			xmlEle.SetAttribute("key", strKey);

			// not_delete is added only when the attributes contain the
			// AttributeNotDeleteFromNavigator key.
			if (null != Attributes && Attributes.ContainsKey("AttributeNotDeleteFromNavigator"))
			{
				xmlEle.SetAttribute("not_delete", "0x0");
			}					

			return true;
		}
		string INavigatorItem.GetModelNavigateorRenameRemoveInfo()
		{
			// Carries only name, type and hex key, the same formats used in the full navigator
			// information.
			string strType = GetType().ToString();
			string strKey = "0x" + Key.ToUInt64().ToString("X");

			XmlDocument xDoc = new System.Xml.XmlDocument();
			xDoc.AppendChild(xDoc.CreateElement("EntityInfo"));
			xDoc.DocumentElement.SetAttribute("name", Name);
			xDoc.DocumentElement.SetAttribute("type", strType);
			xDoc.DocumentElement.SetAttribute("key", strKey);
			return xDoc.OuterXml;
		}
		protected virtual bool GetModelNavigatorInformationImpl(XmlDocument xmlDom, XmlElement xmlEle, bool bHasChild)
		{
			return ((INavigatorItem)this).GetModelNavigatorInformationBase(xmlDom, xmlEle, bHasChild);
		}

		public override bool FixUp(ObjectBase ob)
		{
			// ob's name is treated as the old one and this object's name as the new one.
			if (((SubEntity)ob).Name != Name)
			{
				// must call before change name.
				ObjectBaseNameModifiedEvent.ObjectBaseNameModified(this, ((SubEntity)ob).Name, Name);
				raise_OnUpdate(this, new NameChangedEventArgs(((SubEntity)ob).Name));
			}

			return base.FixUp(ob);
		}

		/// <summary>
		/// These template hooks do nothing by default; DesignFrame overrides both.
		/// </summary>
		protected virtual void WriteTemplateImpl(XmlWriter writer)
		{
		}

		protected virtual void ReadTemplateImpl(XmlReader reader)
		{
		}
	}
}
