/*
 * Holds two parameters, C10 and D, of a HyperElastic material, each as a Variable in a child slot
 * owned by this object. Initialize gives defaults only to parameters still unset.
 * LinkRequestUpdate keeps a parameter's value when its linked Variable is destroyed. The template
 * methods write and read both parameters as XML after the base data.
 */
using System;
using IXRANEX.Managed;

namespace IXRANEX.Managed.Material
{
	/// <summary>
	/// Neo-hookean¿ª μ‡¿‘¥œ¥Ÿ.
	/// </summary>
	[Serializable]
	public class NeoHookean : HyperElastic
	{
        /// <summary>
        /// Child slots that own the parameter Variables. Both constructors create them before C10
        /// or D is ever assigned, because those setters write into the slot's Object.
        /// </summary>
        private Child<Variable, ObjectBase.Update> m_C10 = null;
        private Child<Variable, ObjectBase.Update> m_D = null;

        #region Architecture : Contructor, linking
        public NeoHookean()
		{
            m_C10 = new Child<Variable, ObjectBase.Update>(this);
            m_D = new Child<Variable, ObjectBase.Update>(this);
		}
        /// <summary>
        /// ª˝º∫¿⁄.
        /// </summary>
        /// <param name="strName">¿Ãø°¡¶  ∏¡ˆ</param>
        public NeoHookean(string strName)
            : base(strName)
		{
            m_C10 = new Child<Variable, ObjectBase.Update>(this);
            m_D = new Child<Variable, ObjectBase.Update>(this);
		}

		#endregion	//	Architecture : Contructor, linking		

        /// <summary>
        /// 1 ∫Òæ–Õ≤¿ª ¿ß«— √ ±‚»≠
        /// </summary>
        /// <param name="factor">¥‹¿ß</param>
        public override void Initialize(Unit.ConvertFactor factor)
        {
            base.Initialize(factor);
            // ReferenceEquals tests the held Variable by reference and bypasses any == overload,
            // so a value that is already set is kept. With no factor, C10 defaults to "1.0".
            // Otherwise 136775 is multiplied by the factor's "F/L^2" entry, so an entry of 2 gives
            // "273550". D's default is not scaled.
            if (object.ReferenceEquals(this.C10, null))
            {
                this.C10 = new Variable((factor == null) ? "1.0" : (136775 * factor["F/L^2"]).ToString());
            }
            if (object.ReferenceEquals(this.D, null))
            {
                this.D = new Variable("0.002");
            }
        }
		#region implements override of ILinkContainer

		/// <summary>
		/// Variable¿∫ »≠¿œ update, destroy
		/// </summary>
		/// <param name="objNotifier">Variable</param>
		/// <param name="arg">arg</param>
		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			DestroyEventArgs _arg = arg as DestroyEventArgs;
			//destroy
			if (_arg != null && DestroyType.Variable == _arg.Type)
			{
                // A destroyed Variable held as C10 or D is swapped for a new Variable built from
                // its last Value. The parameter keeps its number but no longer points at the
                // destroyed object. The base handler runs afterwards in every case.
                if (objNotifier == this.C10)
				{
					Variable _var = this.C10;
                    this.C10 = new Variable(_var.Value);
				}
				else if (objNotifier == this.D)
				{
					Variable _var = this. D;
                    this.D = new Variable(_var.Value);
				}
			}

			base.LinkRequestUpdate(objNotifier, arg);
		}
		#endregion	//	implements override of ILinkContainer

		#region implements ITemplateObject

		/// <summary>
		/// Ê÷ö˝ ¡§¿« ¥‹¿ß ¿–±‚
		/// </summary>
		/// <param name="reader">XML reader</param>
		protected override void ReadTemplateImpl(System.Xml.XmlReader reader)
		{
			reader.MoveToContent();
			System.Xml.XmlReader _reader = reader.ReadSubtree();
			try
			{
				// Expects a NeoHookean element, with the base data under Hyper followed by C10 and
				// D in that order. This is the layout WriteTemplateImpl produces, and ReadVariable
				// fills the existing Variables.
				_reader.ReadToDescendant("NeoHookean");
				
                _reader.ReadToDescendant("Hyper");
                base.ReadTemplateImpl(_reader);
                _reader.ReadToNextSibling("C10");
                ITemplateObjectImpl.ReadVariable("C10", this.C10, _reader, false);
                ITemplateObjectImpl.ReadVariable("D", this.D, _reader, false);
			}
			finally
			{
				// Closing the subtree reader hands control back to the outer reader. If that
				// reader then sits on whitespace, it is moved on to the next content node for the
				// caller.
				_reader.Close();
				if (System.Xml.XmlNodeType.Whitespace == reader.NodeType)
					reader.MoveToContent();
			}
		}

        /// <summary>
        /// Ê÷ö˝ ¡§¿« ¥‹¿ß  ¿˙¿Â
        /// </summary>
        /// <param name="writer">XML Writer</param>
        protected override void WriteTemplateImpl(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("NeoHookean");
            base.WriteTemplateImpl(writer);

            ITemplateObjectImpl.WriteVariable("C10", this.C10, writer, false);
            ITemplateObjectImpl.WriteVariable("D", this.D, writer, false);
            writer.WriteEndElement();
        }

		#endregion	//	implements ITemplateObject

		#region Data

        public Variable C10 { get { return this.m_C10; } set { this.m_C10.Object = value; } }
        public Variable D { get { return this.m_D; } set { this.m_D.Object = value; } }
		#endregion
	}
}
