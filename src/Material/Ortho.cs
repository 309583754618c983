/*
 * Ortho holds the constants of an orthotropic material: two Young's moduli, one shear modulus, two
 * Poisson's ratios and a damping ratio. Each value sits in a Child slot owned by this material,
 * and the slot is created once in the constructor. Initialize fills any empty slot with a default,
 * and moduli are scaled by the unit factor for force per area. LinkRequestUpdate swaps a variable
 * that is being shallow-destroyed for a plain copy of its value. The template writer and reader
 * handle the six variables in one fixed order inside an Ortho element, after the base material
 * content.
 */
using static IXRANEX.Managed.Unit;
using IXRANEX.Managed.Utility;
using System.Xml;
using System;

namespace IXRANEX.Managed.Material
{
    [Serializable]
    public class Ortho : MaterialBase
    {
        #region Members
        // Young's modulus of orthotropic material. E1, E2
        private Child<Variable, MaterialBase.Update>[] m_arYModulus;
        // Shear modulus of orthotropic material. G
        private Child<Variable, MaterialBase.Update> m_sModulus;
        // Poisson's Ratio of orthotropic material. nv1, nv2
        private Child<Variable, MaterialBase.Update>[] m_arPoiRatio;
        // Damping ratio of orthotropic material. zeta
        private Child<Variable, MaterialBase.Update> m_zeta;
        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// All six slots are created with this material as owner before any value exists. The
        /// properties assign into these slots and never replace them, so both arrays must keep
        /// length two with both entries filled.
        /// </summary>
        public Ortho() :
            base()
        {
            m_arYModulus = new Child<Variable, MaterialBase.Update>[2];
            m_arYModulus[0] = new Child<Variable, MaterialBase.Update>(this);
            m_arYModulus[1] = new Child<Variable, MaterialBase.Update>(this);

            m_sModulus = new Child<Variable, MaterialBase.Update>(this);

            m_arPoiRatio = new Child<Variable, MaterialBase.Update>[2];
            m_arPoiRatio[0] = new Child<Variable, MaterialBase.Update>(this);
            m_arPoiRatio[1] = new Child<Variable, MaterialBase.Update>(this);

            m_zeta = new Child<Variable, MaterialBase.Update>(this);
        }

        /// <summary>
        /// Builds the same six slots as the parameterless constructor and passes only the name to
        /// the base. A new constant has to be added to both constructors.
        /// </summary>
        public Ortho(string strName) :
            base(strName)
        {
            m_arYModulus = new Child<Variable, MaterialBase.Update>[2];
            m_arYModulus[0] = new Child<Variable, MaterialBase.Update>(this);
            m_arYModulus[1] = new Child<Variable, MaterialBase.Update>(this);

            m_sModulus = new Child<Variable, MaterialBase.Update>(this);

            m_arPoiRatio = new Child<Variable, MaterialBase.Update>[2];
            m_arPoiRatio[0] = new Child<Variable, MaterialBase.Update>(this);
            m_arPoiRatio[1] = new Child<Variable, MaterialBase.Update>(this);

            m_zeta = new Child<Variable, MaterialBase.Update>(this);
        }
        #endregion

        #region Variable Initialize
        /// <summary>
        /// The base is initialized first, then defaults are given only to slots that read as null,
        /// so values already present are kept. Moduli are multiplied by factor["F/L^2"]; with a
        /// null factor they fall back to "1.0".
        /// </summary>
        public override void Initialize(ConvertFactor factor)
        {
            base.Initialize(factor);

            // Example: if factor["F/L^2"] is 1, E1 becomes "1000000", E2 becomes "2000000" and G
            // becomes "100000". The number is turned into text because Variable is built from a
            // string.
            if (null == YoungsModulus1)
                YoungsModulus1 = new Variable(null != factor ? 
                    (1.0 * 1e6 * factor["F/L^2"]).ToString() : "1.0");
            if (null == YoungsModulus2)
                YoungsModulus2 = new Variable(null != factor ?
                    (2.0 * 1e6 * factor["F/L^2"]).ToString() : "1.0");

            if (null == ShearModulus)
                ShearModulus = new Variable(null != factor ? 
                    (0.1 * 1e6 * factor["F/L^2"]).ToString() : "1.0");

            // The ratios have no unit, so they take fixed strings and do not depend on the factor.
            if (null == PoissonRatio1)
                PoissonRatio1 = new Variable("0.2");
            if (null == PoissonRatio2)
                PoissonRatio2 = new Variable("0.1");

            if (null == DampingRatio)
                DampingRatio = new Variable("0.001");
        }
        #endregion

        #region Member Event

        /// <summary>
        /// On a shallow destroy of one of this material's own variables, the slot gets a new
        /// Variable built from the old one's Value. The number survives, but the link to the object
        /// being destroyed is dropped. Any other event, or a notifier that matches no slot, goes
        /// straight to the base.
        /// </summary>
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            DestroyEventArgs destroyEvent = arg as DestroyEventArgs;
            if (   null != destroyEvent 
                && DestroyType.Shallow == destroyEvent.Type)
            {
                // The else-if chain stops at the first slot that matches the notifier, so only one
                // slot is replaced per event.
                if (objNotifier == YoungsModulus1)
                {
                    Variable prev = YoungsModulus1;
                    YoungsModulus1 = new Variable(prev.Value);
                }
                else if (objNotifier == YoungsModulus2)
                {
                    Variable prev = YoungsModulus2;
                    YoungsModulus2 = new Variable(prev.Value);
                }

                else if (objNotifier == ShearModulus)
                {
                    Variable prev = ShearModulus;
                    ShearModulus = new Variable(prev.Value);
                }

                else if (objNotifier == PoissonRatio1)
                {
                    Variable prev = PoissonRatio1;
                    PoissonRatio1 = new Variable(prev.Value);
                }
                else if (objNotifier == PoissonRatio2)
                {
                    Variable prev = PoissonRatio2;
                    PoissonRatio2 = new Variable(prev.Value);
                }

                else if (objNotifier == DampingRatio)
                {
                    Variable prev = DampingRatio;
                    DampingRatio = new Variable(prev.Value);
                }
            }
            // The base handler runs in every case, after any slot has been replaced.
            base.LinkRequestUpdate(objNotifier, arg);
        }
        #endregion

        #region Template
        /// <summary>
        /// The element order written here is the order ReadTemplateImpl expects: base content
        /// first, then E1, E2, G, nv1, nv2 and zeta. Reordering one side without the other misreads
        /// the template.
        /// </summary>
        protected override void WriteTemplateImpl(XmlWriter writer)
        {
            writer.WriteStartElement("Ortho");
            base.WriteTemplateImpl(writer);

            ITemplateObjectImpl.WriteVariable("YoungsModulus1", YoungsModulus1, writer, false);
            ITemplateObjectImpl.WriteVariable("YoungsModulus2", YoungsModulus2, writer, false);

            ITemplateObjectImpl.WriteVariable("ShearModulus", ShearModulus, writer, false);

            ITemplateObjectImpl.WriteVariable("PoissonRatio1", PoissonRatio1, writer, false);
            ITemplateObjectImpl.WriteVariable("PoissonRatio2", PoissonRatio2, writer, false);

            ITemplateObjectImpl.WriteVariable("DampingRatio", DampingRatio, writer, false);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reading works on a subtree reader so the base and variable readers cannot go past the
        /// end of this material's element.
        /// </summary>
        protected override void ReadTemplateImpl(XmlReader reader)
        {
            reader.MoveToContent();
            XmlReader tempReader = reader.ReadSubtree();
            try
            {
                // The reader is positioned on Ortho, then on its Base child, before the base
                // material reads its part.
                tempReader.ReadToDescendant("Ortho");

                tempReader.ReadToDescendant("Base");
                base.ReadTemplateImpl(tempReader);

                // After the base content the reader is moved to YoungsModulus1. The calls that
                // follow depend on each variable element coming straight after the one before it.
                tempReader.ReadToNextSibling("YoungsModulus1");
                ITemplateObjectImpl.
                                ReadVariable("YoungsModulus1", YoungsModulus1, tempReader, false);

                ITemplateObjectImpl.ReadVariable("YoungsModulus2", YoungsModulus2, tempReader, false);

                ITemplateObjectImpl.ReadVariable("ShearModulus", ShearModulus, tempReader, false);

                ITemplateObjectImpl.ReadVariable("PoissonRatio1", PoissonRatio1, tempReader, false);
                ITemplateObjectImpl.ReadVariable("PoissonRatio2", PoissonRatio2, tempReader, false);

                ITemplateObjectImpl.ReadVariable("DampingRatio", DampingRatio, tempReader, false);
            }
            finally
            {
                // Closing the subtree reader moves the outer reader to the end of this material's
                // element. Whitespace left there is skipped so the next read starts on content.
                tempReader.Close();

                if (reader.NodeType == XmlNodeType.Whitespace)
                    reader.MoveToContent();
            }
        }
        #endregion

        #region Member Proprerties
        // Young's modulus of orthotropic material. E1
        public Variable YoungsModulus1
        {
            get { return m_arYModulus[0]; }
            // Each setter assigns through the slot's Object, so the Child created in the
            // constructor, and its ownership by this material, stays in place. The other five
            // setters work the same way.
            set { m_arYModulus[0].Object = value; }
        }
        // Young's modulus of orthotropic material. E2
        public Variable YoungsModulus2
        {
            get { return m_arYModulus[1]; }
            set { m_arYModulus[1].Object = value; }
        }

        // Shear modulus of orthotropic material. G
        public Variable ShearModulus
        {
            get { return m_sModulus; }
            set { m_sModulus.Object = value; }
        }

        // Poisson's Ratio of orthotropic material. nv1
        public Variable PoissonRatio1
        {
            get { return m_arPoiRatio[0]; }
            set { m_arPoiRatio[0].Object = value; }
        }
        // poisson's Ratio of orthotropic material nv2
        public Variable PoissonRatio2
        {
            get { return m_arPoiRatio[1]; }
            set { m_arPoiRatio[1].Object = value; }
        }

        // Damping ratio of orthotropic material.
        public Variable DampingRatio
        {
            get { return m_zeta; }
            set { m_zeta.Object = value; }
        }
        #endregion
    }

}
