/*
 * Defines material types whose parameters are Variables held as children, with defaults filled in
 * by Initialize and template XML read and written level by level. MaterialBase holds density and
 * an ID; HyperElastic adds a damping ratio, and ArrudaBoyce adds Mu, Lamda and D on top of it.
 * Foam, derived directly from MaterialBase, adds YModulus, its own damping ratio and a linked
 * spline. Each Initialize calls its base first and then sets its own values, scaled by the unit
 * factor when one is given. Each WriteTemplateImpl wraps the base output in its own element and
 * appends its variables, and ReadTemplateImpl walks the same nesting on a subtree reader.
 */
using System;
using System.Xml;
using IXRANEX.Managed;
using IXRANEX.Managed.DAFUL;
using Util = IXRANEX.Managed.Utility;
using M = IXRANEX.Managed.Material;
using IXRANEX.Managed.MathUtility;
using lvec6 = global::IXRANEX.Managed.MathUtility.lvector6;
using lvec9 = global::IXRANEX.Managed.MathUtility.lvector9;

namespace IXRANEX.Managed.Material
{
    [Serializable]
    public abstract class MaterialBase : SubEntity, IMaterial, ITemplateObject, IArgument
    {
        /// <summary>
        /// The density slot is created empty; Initialize fills it.
        /// </summary>
        public MaterialBase()
        {
            m_density = new Child<Variable, ObjectBase.Update>(this);
        }
        public MaterialBase(string strName) : base(strName)
        {
            m_density = new Child<Variable, ObjectBase.Update>(this);
        }

        public Variable Density
        {
            get
            {
                return m_density;
            }
            set
            {
                m_density.Object = value;
            }
        }

        /// <summary>
        /// Returns 0 when no density variable is set.
        /// </summary>
        public double DensityValue
        {
            get
            {
                Variable var = Density;
                if (var != null)
                    return var.Value;
                return 0;
            }
        }

        /// <summary>
        /// Setting ID directly does not mark the object modified; SetID does.
        /// </summary>
        public uint ID { get; set; }
        /// <summary>
        /// A density is created only when none is set. With a factor the default is 7830.0 times
        /// the M/L^3 conversion, stored as a string; without one it is "1.0".
        /// </summary>
        public override void Initialize(IXRANEX.Managed.Unit.ConvertFactor factor)
        {
            base.Initialize(factor);
            if (Density == null)
                Density = new Variable(factor == null ? "1.0" : (7830.0 * factor["M/L^3"]).ToString());
        }

        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            // Handles three cases: the density variable destroyed, another variable destroyed, and
            // non-destroy notices from variables or splines. A destroyed density is replaced by a
            // new Variable holding the same value, so the material keeps its number but no longer
            // refers to the destroyed object. The base handler runs last in every case.
            DestroyEventArgs dArg = arg as DestroyEventArgs;
            if (dArg != null)
            {
                if (dArg.Type == DestroyType.DestroyMe)
                {
                    if (objNotifier == Density)
                    {
                        Variable density = Density;
                        Density = new Variable(density.Value);
                    }
                    else if (objNotifier is Variable)
                    {
                        raise_OnUpdate(this, new LinkEventArgs(NotifyReason.UpdateSubObject));
                    }
                }
                else if (dArg.Type == DestroyType.DeleteMe && objNotifier == Density 
                    && this.Attributes.ContainsKey("AttributeNotDeleteFromNavigator"))
                {
                    // A DeleteMe of the density is handled the same way, but only when the
                    // material carries the AttributeNotDeleteFromNavigator attribute.
                    Variable density = Density;
                    Density = new Variable(density.Value);
                }
            }
            else if (objNotifier is Variable || objNotifier is ISpline)
            {
                raise_OnUpdate(this, new LinkEventArgs(NotifyReason.UpdateSubObject));
            }

            base.LinkRequestUpdate(objNotifier, arg);
        }

        /// <summary>
        /// Marks the object modified only when the value actually changes, so setting the same ID
        /// again does not flag it.
        /// </summary>
        public void SetID(uint nID)
        {
            if (this.ID != nID)
            {
                SetModified();
                this.ID = nID;
            }
        }

        private Child<Variable, ObjectBase.Update> m_density;

        #region ITemplateObject Members

        #region Template
        /// <summary>
        /// The explicit interface methods forward to the virtual Impl methods, so a template read
        /// or write through ITemplateObject runs the most derived override.
        /// </summary>
        void ITemplateObject.ReadTemplate(XmlReader reader)
        {

            this.ReadTemplateImpl(reader);
        }

        void ITemplateObject.WriteTemplate(XmlWriter writer)
        {
            this.WriteTemplateImpl(writer);
        }

        bool ITemplateObject.IsReadAndWrite()
        {
            return true;
        }

        bool ITemplateObject.SkipToUpdateSymmetric()
        {
            return false;
        }

        void ITemplateObject.BeforeReadTemplate()
        {
        }

        void ITemplateObject.AfterReadTemplate()
        {
        }

        /// <summary>
        /// Writes &lt;Base&gt;&lt;Entity&gt;…&lt;/Entity&gt;&lt;Density/&gt;&lt;/Base&gt;; derived
        /// classes wrap this in their own element, and each reader must walk the same nesting.
        /// </summary>
        protected override void WriteTemplateImpl(XmlWriter writer)
        {
            writer.WriteStartElement("Base");
            writer.WriteStartElement("Entity");
            base.WriteTemplateImpl(writer);
            writer.WriteEndElement();

            global::IXRANEX.Managed.ITemplateObjectImpl.WriteVariable("Density", Density, writer, false);
            writer.WriteEndElement();
        }

        protected override void ReadTemplateImpl(XmlReader reader)
        {
            // Works on a subtree reader so the base read cannot run past this element. It moves to
            // Entity for the base part, then to the Density sibling.
            reader.MoveToContent();
            XmlReader tempReader = reader.ReadSubtree();
            try
            {
                tempReader.ReadToDescendant("Entity");
                base.ReadTemplateImpl(tempReader);
                tempReader.ReadToNextSibling("Density");
                global::IXRANEX.Managed.ITemplateObjectImpl.ReadVariable("Density", Density, tempReader, false);
            }
            finally
            {
                // Closing the subtree reader leaves the outer reader at the end of this element;
                // if it is left on whitespace, it moves on to the next content node.
                tempReader.Close();
                if (reader.NodeType == XmlNodeType.Whitespace)
                    reader.MoveToContent();
            }
        }
        #endregion Template

        #endregion

        #region IFinder Members

        public string ReferenceType
        {
            // Returns the material signature string from the resources.
            get { return IXRANEX.Managed.Properties.Resources.SIG_MATERIAL; }
        }

        #endregion
    }

    [Serializable]
    public abstract class HyperElastic : M.MaterialBase
    {
        /// <summary>
        /// The damping slot starts empty, and DisableHScaleFactor starts true.
        /// </summary>
        public HyperElastic()
        {
            m_zeta = new Child<Variable, ObjectBase.Update>(this);
            

            DisableHScaleFactor = true;
        }
        public HyperElastic(string strName)
            : base(strName)
        {
            m_zeta = new Child<Variable, ObjectBase.Update>(this);
            

            DisableHScaleFactor = true;
        }

        public Variable DampingRatio
        {
            get
            {
                return m_zeta;
            }
            set
            {
                m_zeta.Object = value;
            }
        }
        /// <summary>
        /// Density is overwritten on every call, even when already set: 1130.0 times the M/L^3
        /// factor, or "1.0" with no factor. For example, with a factor of 1 a fresh material first
        /// gets "7830" from the base and this replaces it with "1130". The damping ratio defaults
        /// to "0.001" only when unset.
        /// </summary>
        public override void Initialize(IXRANEX.Managed.Unit.ConvertFactor factor)
        {
            base.Initialize(factor);
            Density.String = factor == null ? "1.0" : (1130.0 * factor["M/L^3"]).ToString();
            if (DampingRatio == null)
                DampingRatio = new Variable("0.001");//default value

        }

        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {

            // Only a destroyed damping variable is handled here, by swapping in a new Variable
            // with its value; every notice then also goes to MaterialBase.
            DestroyEventArgs dArg = arg as DestroyEventArgs;
            if (dArg != null && dArg.Type == DestroyType.DestroyMe)
            {
                if (objNotifier == DampingRatio)
                {
                    Variable zeta = DampingRatio;
                    DampingRatio = new Variable(zeta.Value);
                }
            }
            base.LinkRequestUpdate(objNotifier, arg);
        }

        public bool DisableHScaleFactor { get; set; }
        /// <summary>
        /// Marks the object modified only on a real change of the flag.
        /// </summary>
        public void SetDisableHScaleFactor(bool bFactor)
        {
            if (this.DisableHScaleFactor != bFactor)
            {
                SetModified();
                this.DisableHScaleFactor = bFactor;
            }
        }

        private Child<Variable, ObjectBase.Update> m_zeta;


        #region Template
        /// <summary>
        /// Wraps the base output as
        /// &lt;Hyper&gt;&lt;Base&gt;…&lt;/Base&gt;&lt;DampingRatio/&gt;&lt;/Hyper&gt;.
        /// </summary>
        protected override void WriteTemplateImpl(XmlWriter writer)
        {
            writer.WriteStartElement("Hyper");
            base.WriteTemplateImpl(writer);

            global::IXRANEX.Managed.ITemplateObjectImpl.WriteVariable("DampingRatio", DampingRatio, writer, false);
            writer.WriteEndElement();
        }

        protected override void ReadTemplateImpl(XmlReader reader)
        {
            reader.MoveToContent();
            XmlReader tempReader = reader.ReadSubtree();
            try
            {
                // Moves to the nested Base element before handing the reader to MaterialBase, then
                // on to the DampingRatio sibling.
                tempReader.ReadToDescendant("Base");
                base.ReadTemplateImpl(tempReader);
                tempReader.ReadToNextSibling("DampingRatio");
                global::IXRANEX.Managed.ITemplateObjectImpl.ReadVariable("DampingRatio", DampingRatio, tempReader, false);
            }
            finally
            {
                tempReader.Close();
                if (reader.NodeType == XmlNodeType.Whitespace)
                    reader.MoveToContent();
            }
        }
        #endregion template
    }

    [Serializable]
    public class ArrudaBoyce : M.HyperElastic
    {
        public ArrudaBoyce()
        {
            m_mu = new Child<Variable, ObjectBase.Update>(this);
            m_lamda = new Child<Variable, ObjectBase.Update>(this);
            m_D = new Child<Variable, ObjectBase.Update>(this);
        }
        public ArrudaBoyce(string strName)
            : base(strName)
        {
            m_mu = new Child<Variable, ObjectBase.Update>(this);
            m_lamda = new Child<Variable, ObjectBase.Update>(this);
            m_D = new Child<Variable, ObjectBase.Update>(this);

        }

        public Variable Mu
        {
            get
            {
                return m_mu;
            }
            set
            {
                m_mu.Object = value;
            }
        }

        public Variable Lamda
        {
            get
            {
                return m_lamda;
            }
            set
            {
                m_lamda.Object = value;
            }
        }

        public Variable D
        {
            get
            {
                return m_D;
            }
            set
            {
                m_D.Object = value;
            }
        }

        /// <summary>
        /// Base first, so density and the damping ratio are set before these defaults. Only unset
        /// values are filled: Mu is 273550.0 times the F/L^2 factor, or "1.0" with no factor, while
        /// Lamda 4.74342 and D 0.002 are fixed and not scaled.
        /// </summary>
        public override void Initialize(IXRANEX.Managed.Unit.ConvertFactor factor)
        {
            base.Initialize(factor);

            if (Mu == null)
                Mu = new Variable(factor == null ? "1.0" : (273550.0 * factor["F/L^2"] /* N/m^2 */).ToString());
            if (Lamda == null)
                Lamda = new Variable(4.74342);
            if (D == null)
                D = new Variable(0.002);
        }

        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            // If the destroyed notifier is one of the three parameters, that parameter gets a new
            // Variable with the same value; only one branch can match a given notifier.
            DestroyEventArgs dArg = arg as DestroyEventArgs;
            if (dArg != null && dArg.Type == DestroyType.DestroyMe)
            {
                if (objNotifier == Mu)
                {
                    Variable mu = Mu;
                    Mu = new Variable(mu.Value);
                }
                else if (objNotifier == Lamda)
                {
                    Variable lamda = Lamda;
                    Lamda = new Variable(lamda.Value);
                }
                else if (objNotifier == D)
                {
                    Variable d = D;
                    D = new Variable(d.Value);
                }
            }
            base.LinkRequestUpdate(objNotifier, arg);
        }

        private Child<Variable, ObjectBase.Update> m_mu;
        private Child<Variable, ObjectBase.Update> m_lamda;
        private Child<Variable, ObjectBase.Update> m_D;


        #region ITemplateObject Members

        #region Template
        /// <summary>
        /// Produces
        /// &lt;ArrudaBoyce&gt;&lt;Hyper&gt;…&lt;/Hyper&gt;&lt;Mu/&gt;&lt;Lamda/&gt;&lt;D/&gt;&lt;/ArrudaBoyce&gt;;
        /// the reader below expects exactly this order.
        /// </summary>
        protected override void WriteTemplateImpl(XmlWriter writer)
        {
            writer.WriteStartElement("ArrudaBoyce");
            base.WriteTemplateImpl(writer);

            global::IXRANEX.Managed.ITemplateObjectImpl.WriteVariable("Mu", Mu, writer, false);
            global::IXRANEX.Managed.ITemplateObjectImpl.WriteVariable("Lamda", Lamda, writer, false);
            global::IXRANEX.Managed.ITemplateObjectImpl.WriteVariable("D", D, writer, false);
            writer.WriteEndElement();
        }
        protected override void ReadTemplateImpl(XmlReader reader)
        {
            reader.MoveToContent();
            XmlReader tempReader = reader.ReadSubtree();
            try
            {
                // Steps to the ArrudaBoyce element and then to its Hyper child before the base
                // read, and afterwards to Mu. Lamda and D are read in sequence with no explicit
                // move, so they rely on the order the writer used.
                tempReader.ReadToDescendant("ArrudaBoyce");
                tempReader.ReadToDescendant("Hyper");
                base.ReadTemplateImpl(tempReader);
                tempReader.ReadToNextSibling("Mu");
                global::IXRANEX.Managed.ITemplateObjectImpl.ReadVariable("Mu", Mu, tempReader, false);
                global::IXRANEX.Managed.ITemplateObjectImpl.ReadVariable("Lamda", Lamda, tempReader, false);
                global::IXRANEX.Managed.ITemplateObjectImpl.ReadVariable("D", D, tempReader, false);
            }
            finally
            {
                tempReader.Close();
                if (reader.NodeType == XmlNodeType.Whitespace)
                    reader.MoveToContent();
            }
        }
        #endregion Template
        #endregion
    }

    [Serializable]
    public class Foam : M.MaterialBase
    {
        /// <summary>
        /// Foam derives from MaterialBase directly, so its damping ratio and scale-factor flag are
        /// its own and not HyperElastic's.
        /// </summary>
        public Foam()
        {
            m_yModulus = new Child<Variable, ObjectBase.Update>(this);
            m_zeta = new Child<Variable, ObjectBase.Update>(this);
            m_lnkSpline = new Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);
            DisableHScaleFactor = true;
        }
        public Foam(string strName)
            : base(strName)
        {
            m_yModulus = new Child<Variable, ObjectBase.Update>(this);
            m_zeta = new Child<Variable, ObjectBase.Update>(this);
            m_lnkSpline = new Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);
            DisableHScaleFactor = true;
        }

        public Variable YModulus
        {
            get
            {
                return m_yModulus;
            }
            set
            {
                m_yModulus.Object = value;
            }
        }

        public Variable DampingRatio
        {
            get
            {
                return m_zeta;
            }
            set
            {
                m_zeta.Object = value;
            }
        }
        /// <summary>
        /// Density is overwritten with 80.0 times the M/L^3 factor on every call. YModulus
        /// (500000.0 times the F/L^2 factor) and the damping ratio get defaults only when unset.
        /// Without a factor, density and YModulus both become "1.0".
        /// </summary>
        public override void Initialize(IXRANEX.Managed.Unit.ConvertFactor factor)
        {
            base.Initialize(factor);
            Density.String = factor == null ? "1.0" : (80.0 * factor["M/L^3"]).ToString();
            if (YModulus == null)
                YModulus = new Variable(factor == null ? "1.0" : (500000.0 * factor["F/L^2"] /* N/m^2 */).ToString());
            if (DampingRatio == null)
                DampingRatio = new Variable("0.001");//default value

        }
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            // Only a destroyed YModulus or damping variable is handled here; spline notices and
            // all other cases go on to MaterialBase.
            DestroyEventArgs dArg = arg as DestroyEventArgs;
            if (dArg != null && dArg.Type == DestroyType.DestroyMe)
            {
                if (objNotifier == YModulus)
                {
                    Variable yModulus = YModulus;
                    YModulus = new Variable(yModulus.Value);
                }
                else if (objNotifier == DampingRatio)
                {
                    Variable zeta = DampingRatio;
                    DampingRatio = new Variable(zeta.Value);
                }
            }
            base.LinkRequestUpdate(objNotifier, arg);
        }
        public bool DisableHScaleFactor { get; set; }
        public void SetDisableHScaleFactor(bool bFactor)
        {
            if (this.DisableHScaleFactor != bFactor)
            {
                SetModified();
                this.DisableHScaleFactor = bFactor;
            }
        }
        /// <summary>
        /// Excluded from XML serialization; the link is serialized through _Spline instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ISpline Spline
        {
            get
            {
                return this.m_lnkSpline.Object;
            }
            set
            {
                this.m_lnkSpline.Object = value;
            }
        }

        /// <summary>
        /// The setter copies only the target into the existing link, so the link stays the one
        /// owned by this material.
        /// </summary>
        [global::System.Xml.Serialization.XmlElement("Spline", typeof(Linker<ISpline>))]
        public Linker<ISpline> _Spline
        {
            get
            {
                return this.m_lnkSpline;
            }
            set
            {
                this.m_lnkSpline.Object = value.Object;
            }
        }

        private Child<Variable, ObjectBase.Update> m_yModulus;
        private Child<Variable, ObjectBase.Update> m_zeta;
        /// <summary>
        /// A link to a spline defined elsewhere in the document, unlike the Child parameters, which
        /// the material holds itself.
        /// </summary>
        private Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None> m_lnkSpline;


        #region Template
        /// <summary>
        /// Produces
        /// &lt;Foam&gt;&lt;Base&gt;…&lt;/Base&gt;&lt;YModulus/&gt;&lt;DampingRatio/&gt;&lt;Spline&gt;&lt;FullName&gt;…&lt;/FullName&gt;&lt;/Spline&gt;&lt;/Foam&gt;.
        /// </summary>
        protected override void WriteTemplateImpl(XmlWriter writer)
        {
            writer.WriteStartElement("Foam");
            base.WriteTemplateImpl(writer);

            global::IXRANEX.Managed.ITemplateObjectImpl.WriteVariable("YModulus", YModulus, writer, false);
            global::IXRANEX.Managed.ITemplateObjectImpl.WriteVariable("DampingRatio", DampingRatio, writer, false);
            // Only the spline's full name is written; with no spline set it is empty.
            writer.WriteStartElement("Spline");
            global::IXRANEX.Managed.INamed spline = Spline as global::IXRANEX.Managed.INamed;
            writer.WriteElementString("FullName", null == spline ? string.Empty : spline.FullName);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        protected override void ReadTemplateImpl(XmlReader reader)
        {
            reader.MoveToContent();
            XmlReader tempReader = reader.ReadSubtree();
            try
            {
                tempReader.ReadToDescendant("Foam");
                tempReader.ReadToDescendant("Base");
                base.ReadTemplateImpl(tempReader);
                tempReader.ReadToNextSibling("YModulus");
                global::IXRANEX.Managed.ITemplateObjectImpl.ReadVariable("YModulus", YModulus, tempReader, false);
                global::IXRANEX.Managed.ITemplateObjectImpl.ReadVariable("DampingRatio", DampingRatio, tempReader, false);
                // The spline is looked up by full name in the document, which is cast to
                // Container. It is assigned only when an object is found and differs from the
                // current spline; otherwise the current spline is kept.
                tempReader.ReadToDescendant("FullName");
                string strFullName = tempReader.ReadElementString();
                ObjectBase ob = ((Container)base.Document).Find(strFullName);
                if (ob != null && Spline != ob)
                    Spline = (ISpline)ob;
            }
            finally
            {
                tempReader.Close();
                if (reader.NodeType == XmlNodeType.Whitespace)
                    reader.MoveToContent();
            }
        }
        #endregion Template
    }
}
