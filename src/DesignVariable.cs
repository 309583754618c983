/*
 * Wraps a Variable in a design entity that can be drawn as an icon, bound to a symmetric
 * counterpart and saved to or loaded from palette templates. The Variable setter raises
 * DimensionChanged when the value changes. LinkRequestUpdate rebroadcasts DimensionChanged coming
 * from the held Variable. It uses the shared g_dicUpdatedDesignSubEntity dictionary to drop a
 * repeat whose recorded value equals the current Value.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using IXRANEX.Managed.Symmetric;
using IXRANEX.Managed.Render;

namespace IXRANEX.Managed
{
	[Serializable()]
	public class DesignVariable : DesignSubEntity, IDraw, IVariable, IReferencable, IXRANEX.Managed.DAFUL.IArgument
	{
		//! \brief	浮動小数点データフィールド
		private Child<Variable, Update> m_variable;
        private Boolean m_bDesignParam;

		public Variable Variable
		{
			get
			{
				return m_variable;
			}
			set
			{
                // As in DesignPoint, the old variable is restored if assignment throws.
                // DimensionChanged, carrying this entity, is raised only when an old variable
                // existed and its value differs.
                Variable vOld = this.m_variable.Object;
                Variable vNew = value;

				try
				{
 					if (this.m_variable.Object != value)
					{
						this.m_variable.Object = value;
					}

                    if (vOld != null && vOld.Value != vNew.Value)
                    {
                        base.raise_OnUpdate(this, new LinkEventArgs(NotifyReason.DimensionChanged,this));
                    }
				}
				catch (System.Exception)
				{
					this.m_variable.Object = vOld;
					throw;
				}
			}
		}


		public DesignVariable() : base(String.Empty)
		{
			m_variable = new Child<Variable, Update>(this);
            IsHide = false;
		}
		public DesignVariable(String strName) : base(strName)
		{
			m_variable = new Child<Variable, Update>(this, new Variable(0.0));
            IsHide = false;
		}

        public override void Initialize(Unit.ConvertFactor factor)
        {
            base.Initialize(factor);

            if (this.Variable == null)
            {
                // Sets the child directly, bypassing the setter, so no DimensionChanged is raised
                // for the default 0.0 variable.
                m_variable.Object = new Variable(0.0);
            }
        }

		public override void LinkRequestUpdate(Object objNotifier, LinkEventArgs arg)
		{
			base.LinkRequestUpdate(objNotifier, arg);

			// Only notifications from this entity's own Variable are propagated here; others get
			// only the base handling.
			if (objNotifier == this.Variable)
			{
				if (NotifyReason.DimensionChanged == arg.Reason)
				{
					if (DesignSubEntity.g_dicUpdatedDesignSubEntity != null)
					{
						if (DesignSubEntity.g_dicUpdatedDesignSubEntity.ContainsKey(this))
						{
							// The dictionary stores the value, boxed as a double, on the first
							// notice. A later notice with the same Value is dropped.
							double dV = (double)DesignSubEntity.g_dicUpdatedDesignSubEntity[this];
							if (dV == this.Value)
							{
								// 値が変わっていないなら、更新を伝播しない
								return;
							}
						}
						else
						{
							DesignSubEntity.g_dicUpdatedDesignSubEntity.Add(this, this.Value);
						}
					}
					base.raise_OnUpdate(this, arg);
				}
			}
		}

		public Double Value
		{
			get
			{
				// Returns 0.0 when no Variable is held.
				if (null != Variable)
				{
					return Variable.Value;
				}
				return 0.0;
			}
		}
        public String GetFullName()
        {
            return FullName;
        }

        public Boolean IsDesignParam
        {
            set
            {
                if (value != m_bDesignParam)
                {
                    SetModified();
                    m_bDesignParam = value;
                }
            }
            get
            {
                return m_bDesignParam;
            }
        }

		#region IDraw メンバ

		public virtual void Draw(IXRANEX.Managed.Render.Canvas canvas)
		{
			if (IsHide)
				return;
			IXRANEX.Managed.Render.IconInfo info = new IconInfo();
			info.Type = this.GetType().ToString();
			// The icon uses a default-constructed transform, as this entity holds no position.
			IXRANEX.Managed.TMatrix tm = new IXRANEX.Managed.TMatrix();
			info.Transforms = new IXRANEX.Managed.TMatrix[] { tm };
			info.Key = "0x" + this.Key.ToUInt64().ToString("X");

			canvas.DrawIcon(info);
		}

		#endregion

		private Boolean IsHide { get; set; }

	    [XmlElement("IsHide")]
		public Boolean Hide
		{
			set
			{
				SetModified();
	            IsHide = value;
			}
			get
			{
				return IsHide;
			}
		}

		#region IReferencable メンバ

		void IReferencable.Instantiate(Reference reference, Canvas canvas)
		{
		}

		void IReferencable.MakeReference(LinkedList<Reference> lstRef)
		{
			lstRef.AddLast(new ReferenceDesignVariable(this));
		}

		Boolean IReferencable.Referencable
		{
			get
			{
				return true;
			}
		}

		Boolean IReferencable.Visible
		{
			get
			{
				// Variables are referencable but report themselves as not visible.
				return false;
			}
		}

		#endregion

		#region IDocTransferSymmetric メンバ
		protected sealed override void BindInterfaceImpl(TMatrix matFrom, TMatrix matTo, IInterface itf)
		{
			// When the two names carry different symmetric types, the variable is flagged
			// DontUpdateByReferenceObject while the expression string is copied. The finally block
			// clears the flag even if copying throws. The base binding runs only when the strings
			// differed.
			SymmetricType stA = INamedImpl.GetSymmetricTypeFromName(this.Name);
			SymmetricType stB = INamedImpl.GetSymmetricTypeFromName((itf as INamed).Name);
            try
            {
                if (stA != stB)
                {
                    this.Variable.DontUpdateByReferenceObject = true;
                }

                String strA = ((itf as DesignVariable).Variable as Expression).String;
                if ((this.Variable as Expression).String != strA)
                {
                    (this.Variable as Expression).String = strA;
                    base.BindInterfaceImpl(matFrom, matTo, itf);
                }
            }
            finally
            {
                this.Variable.DontUpdateByReferenceObject = false;
            }
		}

		#endregion

		#region PaletteSerialize
		protected override void WriteTemplateImpl(XmlWriter writer)
		{
			writer.WriteStartElement("Value");
            {
                // write attributes
                // The number is written round-trip and culture-independent, as it is read.
                writer.WriteAttributeString("value", Value.ToString("R", CultureInfo.InvariantCulture));
                // バリューオブジェクトの場合は式を含めない
                if (!Variable.IsSimpleValue)
                {
                    writer.WriteAttributeString("string", (Variable as Expression).String);
                }
            }
			writer.WriteEndElement();
		}

		protected override void ReadTemplateImpl(XmlReader reader)
		{
			reader.MoveToContent();
			XmlReader r = reader.ReadSubtree();

			try
			{
				r.ReadToDescendant("Value");

				r.MoveToAttribute("value");
				// Parsed invariantly to match WriteTemplateImpl. When a string attribute is also
				// present, the expression wins and dValue is not used.
				Double dValue = Convert.ToDouble(r.Value, CultureInfo.InvariantCulture);

				if (r.MoveToAttribute("string"))
				{
					r.ReadAttributeValue();
					String strValue = r.Value;

					// 式が同じ場合は無視する
					if ((this.Variable as Expression).String != strValue)
					{
						(this.Variable as Expression).String = strValue;
					}
                    else
                    {
                        this.m_bSkipToUpdateSymmetric = true;
                    }
				}
				else
				{
					// 数値が同じ場合は無視する
					if (this.Variable.Value != dValue)
					{
						this.Variable.Value = dValue;
					}
                    else
                    {
                        this.m_bSkipToUpdateSymmetric = true;
                    }
				}

				// LoadTemplate is raised in every case that reaches here; the finally block closes
				// the subtree reader and skips trailing whitespace on the outer reader.
				raise_OnUpdate(this, new LinkEventArgs(NotifyReason.LoadTemplate));
			}
			finally
			{
				r.Close();

				if (reader.NodeType == XmlNodeType.Whitespace)
					reader.MoveToContent();
			}
		}

        #region IArgument メンバ

        public String ReferenceType
        {
            // Returns the SIG_DV resource string as the argument's reference type.
            get { return IXRANEX.Managed.Properties.Resources.SIG_DV; }
        }

        #endregion

		#endregion

    }
}
