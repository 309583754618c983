/*
 * Describes plastic behaviour tied to another material. An abstract base holds a link to an
 * IMaterial plus an initial yielding stress and a hardening parameter. A bilinear subclass adds a
 * plastic hardening modulus. Parameters live in child slots, while the material is a link whose
 * notifications are relayed. The template methods nest each class's element around its base's,
 * store the material by full name and resolve it through the document on read.
 */
using System;
using IXRANEX.Managed;

namespace IXRANEX.Managed.Material
{
    /// <summary>
    /// Isotropic material ∞Ëø≠ø°º≠ ªÁøÎµ«¥¬ συ¿€.
    /// </summary>
    [Serializable]
    public abstract class Plastic : SubEntity, IMaterial, ITemplateObject, DAFUL.IArgument
    {
        /// <summary>
        /// Link to the material this plastic data refers to. Notifications from it arrive through
        /// LinkRequestUpdate and LinkRequestDestroy, which compare the notifier with Material.
        /// </summary>
        private Link<IMaterial, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None> m_lnkMaterial = null;

        private Child<Variable, ObjectBase.Update> m_initialYieldingStress = null;
        private Child<Variable, ObjectBase.Update> m_hardeningParameter = null;

        #region Architecture : Contructor, linking
        public Plastic()
        {
            this.m_lnkMaterial = new Link<IMaterial, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);

            this.m_initialYieldingStress = new Child<Variable, ObjectBase.Update>(this);
            this.m_hardeningParameter = new Child<Variable, ObjectBase.Update>(this);
        }
        /// <summary>
        /// ª˝º∫¿⁄.
        /// </summary>
        /// <param name="strName">¿Ãø°¡¶  ∏¡ˆ</param>
        public Plastic(string strName)
            : base(strName)
		{
            this.m_lnkMaterial = new Link<IMaterial, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);

            this.m_initialYieldingStress = new Child<Variable, ObjectBase.Update>(this);
            this.m_hardeningParameter = new Child<Variable, ObjectBase.Update>(this);
		}
        #endregion	//	Architecture : Contructor, linking

        /// <summary>
        /// 1 ∫Òæ–Õ≤¿ª ¿ß«— √ ±‚»≠
        /// </summary>
        /// <param name="factor">¥‹¿ß</param>
        public override void Initialize(Unit.ConvertFactor factor)
        {
            base.Initialize(factor);
            // Only unset parameters get defaults. With a factor, the yielding stress is
            // 103405000.0 times the factor's "F/L^2" entry, so an entry of 1 gives "103405000".
            // Without a factor it is "1.0". The hardening parameter defaults to "1.0" either way.
            if (null == this.InitialYieldingStress)
            {
                this.InitialYieldingStress = new Variable((factor == null) ? "1.0" : (103405000.0 * factor["F/L^2"]).ToString());
            }
            if (null == this.HardeningParameter)
            {
                this.HardeningParameter = new Variable("1.0");
            }
        }

        #region implements of ILinkContainer

        /// <summary>
        /// Variable ¿∫ »≠¿œ update, destroy
        /// Material¿∫ »≠¿œ update, destory
        /// </summary>
        /// <param name="objNotifier">Variable</param>
        /// <param name="arg">arg</param>
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            // Destroy notifications and plain updates take separate paths. For a destroyed
            // Variable, the object's own parameters are replaced by copies of their last Value,
            // while any other Variable only raises a Material update from this object. Otherwise,
            // an update from the linked material is forwarded with its original notifier and args,
            // and one from a Variable or ISpline raises a Material update. The base handler runs
            // in every case.
            DestroyEventArgs _arg = arg as DestroyEventArgs;
            if (_arg != null)
            {
                //Destroy
                if (DestroyType.Variable == _arg.Type)
                {
                    //  InitialYieldingStress.
                    if (objNotifier == this.InitialYieldingStress)
                    {
                        Variable _var = this.InitialYieldingStress;
                        this.InitialYieldingStress = new Variable(_var.Value);
                    }

                    // HardeningParameter.
                    else if (objNotifier == this.HardeningParameter)
                    {
                        Variable _var = this.HardeningParameter;
                        this.HardeningParameter = new Variable(_var.Value);
                    }

                    else if (objNotifier is Variable)
                    {
                        base.raise_OnUpdate(this, new LinkEventArgs(NotifyReason.Material));
                    }
                }
            }
            else if (objNotifier == this.Material)
            {
                base.raise_OnUpdate(objNotifier, arg);
            }
            else if ((objNotifier is Variable) || (objNotifier is ISpline))
            {
                base.raise_OnUpdate(this, new LinkEventArgs(NotifyReason.Material));
            }

            base.LinkRequestUpdate(objNotifier, arg);
        }
        public override void LinkRequestDestroy(object objNotifier, LinkEventArgs arg)
        {
			// A destroy from the linked material is unwrapped to its inner args when there are
			// any. If those args describe an Unknown or Variable destroy, the request goes to the
			// base with this object as notifier and the inner args, and handling stops. So a
			// material destroy wrapping a Variable destroy reaches the base as this object's own
			// Variable destroy. Every other case goes to the base unchanged.
			if (objNotifier == this.Material)
			{
				LinkEventArgs _arg = arg;
				if (arg != null)
					if (arg.InnerEventArgument != null)
						_arg = arg.InnerEventArgument;
				DestroyEventArgs _destroyArg = _arg as DestroyEventArgs;
				if (_destroyArg != null)
					if (DestroyType.Unknown == _destroyArg.Type || DestroyType.Variable == _destroyArg.Type)
					{
						base.LinkRequestDestroy(this, _arg);
						return;
					}
				base.LinkRequestDestroy(objNotifier, arg);
			}
			else
                base.LinkRequestDestroy(objNotifier, arg);
        }
        #endregion	//	implements of ofILinkContainer

        /// <summary>
        /// Material¿Ã ¿◊∞ﬁ Linealµ«ø¥¥»¡ˆ √º≈©
        /// </summary>
        public virtual void CheckLinearMaterial()
        {
        }

        #region implements ITemplateObject
        /// <summary>
        /// These explicit interface members route ITemplateObject calls to the protected overrides,
        /// so a subclass's ReadTemplateImpl or WriteTemplateImpl is what actually runs.
        /// </summary>
        void ITemplateObject.ReadTemplate(System.Xml.XmlReader reader) { this.ReadTemplateImpl(reader); }
        void ITemplateObject.WriteTemplate(System.Xml.XmlWriter writer) { this.WriteTemplateImpl(writer); }
		bool ITemplateObject.IsReadAndWrite() { return true; }
		bool ITemplateObject.SkipToUpdateSymmetric() { return false; }
		void ITemplateObject.BeforeReadTemplate(){}
		void ITemplateObject.AfterReadTemplate(){}
		protected override void WriteTemplateImpl(System.Xml.XmlWriter writer)
		{
			// Writes Plastic, containing Entity with the base data, then InitialYieldingStress,
			// HardeningParameter, and Material holding a FullName element. ReadTemplateImpl reads
			// in this same order.
			writer.WriteStartElement("Plastic");
			writer.WriteStartElement("Entity");
			base.WriteTemplateImpl(writer);
			writer.WriteEndElement();
			ITemplateObjectImpl.WriteVariable("InitialYieldingStress", this.InitialYieldingStress, writer, false);
			ITemplateObjectImpl.WriteVariable("HardeningParameter", this.HardeningParameter, writer, false);
			writer.WriteStartElement("Material");
			INamed _namedMaterial = this.Material as INamed;
			// The link is stored by full name only; with no material set it is empty.
			writer.WriteElementString("FullName", null == _namedMaterial ? string.Empty : _namedMaterial.FullName);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		protected override void ReadTemplateImpl(System.Xml.XmlReader reader)
		{
			reader.MoveToContent();
			System.Xml.XmlReader _reader = reader.ReadSubtree();
			try
			{
				//«ˆ¿Á...¥Ÿ¿Ω¬Ô¿⁄Ω∫æ∆∏”≥Ùµµ∏Æ µµΩ√¥„¥‹∞Ë.
				_reader.ReadToDescendant("Entity");
				// The base reads inside the Entity element. The reader then moves to
				// InitialYieldingStress, and the two variables are read in the order they were
				// written.
				base.ReadTemplateImpl(_reader);
				
				_reader.ReadToNextSibling("InitialYieldingStress");
				ITemplateObjectImpl.ReadVariable("InitialYieldingStress", this.InitialYieldingStress, _reader, false);
				ITemplateObjectImpl.ReadVariable("HardeningParameter", this.HardeningParameter, _reader, false);

				// FullName is searched for below the current position in the Plastic subtree,
				// where only the Material element holds one.
				_reader.ReadToDescendant("FullName");
				string _strFullName = _reader.ReadElementString();

				// The name is resolved through the owning Document. The link changes only when an
				// object is found and differs from the current material, so an empty or unknown
				// name keeps the existing link. A found object that is not an IMaterial makes the
				// cast throw.
				ObjectBase _obMaterial = this.Document.Find(_strFullName);
				if ((_obMaterial != null) && (Material != _obMaterial))
					Material = (IMaterial)_obMaterial;
			}
			finally
			{
				_reader.Close();
				if (System.Xml.XmlNodeType.Whitespace == reader.NodeType)
					reader.MoveToContent();
			}
		}
        #endregion	//	implements ITemplateObject
        #region implements of IModifiable
        public void SetID(uint nID)
        {
            // Marks the object modified only when the ID actually changes, so setting the same ID
            // again does not mark it.
            if (this.ID != nID)
            {
                this.SetModified();
                this.ID = nID;
            }
        }
        #endregion	//	implements of IModifiable

        #region Data

        [System.Xml.Serialization.XmlIgnore()]
        public IMaterial Material { get { return this.m_lnkMaterial.Object; } set { this.m_lnkMaterial.Object = value; } }
        /// <summary>
        /// XML serialization stores the material through this Linker property and ignores Material
        /// itself. The setter copies only the linked Object into the existing link.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Material", typeof(Linker<IMaterial>))]
        public Linker<IMaterial> _Material
        {
            get
            {
                return this.m_lnkMaterial;
            }
            set
            {
                this.m_lnkMaterial.Object = value.Object;
            }
        }
        public Variable InitialYieldingStress { get { return this.m_initialYieldingStress; } set { this.m_initialYieldingStress.Object = value; } }
        public Variable HardeningParameter { get { return this.m_hardeningParameter; } set { this.m_hardeningParameter.Object = value; } }
        
        public double DensityValue
        {
            // Reads the linked material's density, so a material must be linked before this is
            // used.
            get { return this.Material.DensityValue; }
        }
        public uint ID
        {
            get;
            set;
        }
        public string ReferenceType { get { return Managed.Properties.Resources.SIG_PLASIC; } }
        #endregion
    }
    [Serializable]
    public class PlasticBilinear : Plastic
    {
        private Child<Variable, ObjectBase.Update> m_plasticHardeningModulus = null;

        #region Architecture : Contructor, linking
        public PlasticBilinear()
        {
            this.m_plasticHardeningModulus = new Child<Variable, ObjectBase.Update>(this);
        }
        /// <summary>
        /// ª˝º∫¿⁄.
        /// </summary>
        /// <param name="strName">¿Ãø°¡¶  ∏¡ˆ</param>
        public PlasticBilinear(string strName)
            : base(strName)
		{
            this.m_plasticHardeningModulus = new Child<Variable, ObjectBase.Update>(this);
		}
        #endregion	//	Architecture : Contructor, linking
        /// <summary>
        /// 1 ∫Òæ–Õ≤¿ª ¿ß«— √ ±‚»≠
        /// </summary>
        /// <param name="factor">¥‹¿ß</param>
        public override void Initialize(Unit.ConvertFactor factor)
        {
            base.Initialize(factor);
            if (null == this.PlasticHardeningModulus)
            {
                // Only an unset modulus gets a default. It is 43260000000.0 times the factor's
                // "F/L^2" entry, or "1.0" with no factor.
                this.PlasticHardeningModulus = new Variable((factor == null) ? "1.0" : (43260000000.0 * factor["F/L^2"]).ToString());
            }
        }

        #region implements of ILinkContainer

        /// <summary>
        /// Variable ¿∫ »≠¿œ update, destroy
        /// </summary>
        /// <param name="objNotifier">Variable</param>
        /// <param name="arg">arg</param>
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            // Handles only a destroyed Variable held as the hardening modulus, replacing it with a
            // copy of its last Value. Everything else, including the inherited parameters, is left
            // to Plastic.LinkRequestUpdate.
            DestroyEventArgs _arg = arg as DestroyEventArgs;
            if (_arg != null)
            {
                //Destroy
                if (DestroyType.Variable == _arg.Type)
                {

                    // PlasticHardeningModulus.
                    if (objNotifier == this.PlasticHardeningModulus)
                    {
                        Variable _var = this.PlasticHardeningModulus;
                        this.PlasticHardeningModulus = new Variable(_var.Value);
                    }
                }
            }

            base.LinkRequestUpdate(objNotifier, arg);
        }
        #endregion	//	implements of ofILinkContainer
        #region implements ITemplateObject
		protected override void WriteTemplateImpl(System.Xml.XmlWriter writer)
		{
			// Writes PlasticBilinear around the Plastic element produced by the base, followed by
			// the hardening modulus.
			writer.WriteStartElement("PlasticBilinear");
			base.WriteTemplateImpl(writer);
			ITemplateObjectImpl.WriteVariable("PlasticHardeningModulus", this.PlasticHardeningModulus, writer, false);
			writer.WriteEndElement();
		}
		protected override void ReadTemplateImpl(System.Xml.XmlReader reader)
		{
			reader.MoveToContent();
			System.Xml.XmlReader _reader = reader.ReadSubtree();
			try
			{
				// Descends to the Plastic element and lets the base read its subtree. The reader
				// then moves to the PlasticHardeningModulus element beside it.
				_reader.ReadToDescendant("PlasticBilinear");
				
				_reader.ReadToDescendant("Plastic");
				base.ReadTemplateImpl(_reader);
				_reader.ReadToNextSibling("PlasticHardeningModulus");
				ITemplateObjectImpl.ReadVariable("PlasticHardeningModulus", this.PlasticHardeningModulus, _reader, false);
			}
			finally
			{
				_reader.Close();
				if (System.Xml.XmlNodeType.Whitespace == reader.NodeType)
					reader.MoveToContent();
			}
		}
        #endregion	//	implements ITemplateObject
        #region Data
        public Variable PlasticHardeningModulus { get { return this.m_plasticHardeningModulus; } set { this.m_plasticHardeningModulus.Object = value; } }
        #endregion
        #region Method
        public override void CheckLinearMaterial()
        {
            // Checks only when the linked material is an ISO. Another material type, or no
            // material, skips the check.
            if ((null != this.Material) && (this.Material is ISO))
            {
                PlasticBilinear.CheckLinearMaterial(this.Material as ISO, this.Name, this.PlasticHardeningModulus.Value);
            }
        }
        public static void CheckLinearMaterial(ISO linearMaterial, string strName, double dYValue)
        {
            if (null != linearMaterial)
            {
                // Throws when the material's YoungsModulus is not greater than dYValue.
                // YoungsModulus 2e11 against 4.326e10 passes, while equal values throw. The
                // message is the resource text ID_ERR_PlasticMaterialModulus formatted with the
                // material's name and strName. A null material skips the check.
                double dVal = linearMaterial.YoungsModulus.Value;
                if (dVal <= dYValue)
                {
                    throw new Exception(string.Format(Utility.Resource.GetText("ID_ERR_PlasticMaterialModulus"), linearMaterial.Name, strName));
                }
            }
        }
        #endregion
    }
}
