/*
 * Defines a Mooney-Rivlin hyperelastic material with three scalar parameters, C10, C01 and D, each
 * held as an owned Variable child. The constructors create empty wrappers, and Initialize fills
 * any that are still null with defaults scaled by a unit factor. LinkRequestUpdate replaces a
 * Variable whose linked object is removed. The template writer and reader store the three
 * parameters after the base section, in one fixed order.
 */
using System;
using System.Xml;
using System.Diagnostics;      // Trace
using System.Runtime.Serialization; // Serializable
using System.Windows.Forms;    // MessageBox
using System.Xml.Serialization; // XmlIgnore
using IXRANEX.Managed.Collections;  //SortableBindingList
using IXRANEX.Managed.ExceptionMessage; // ExceptionMessageClass
using System.Collections.Generic; // SortedDictionary

namespace IXRANEX.Managed.Material
{
    [Serializable]
    public class MooneyRivlin : HyperElastic
    {
        /// <summary> Constructors </summary>
        public MooneyRivlin()
        {
            // The wrappers start empty; Initialize supplies their Variables.
            m_C10 = new Child<Variable, ObjectBase.Update>(this);
            m_C01 = new Child<Variable, ObjectBase.Update>(this);
            m_D = new Child<Variable, ObjectBase.Update>(this);
        }

        public MooneyRivlin(string strName)
            : base(strName)
        {
            m_C10 = new Child<Variable, ObjectBase.Update>(this);
            m_C01 = new Child<Variable, ObjectBase.Update>(this);
            m_D = new Child<Variable, ObjectBase.Update>(this);
        }

        /// <summary> Initialize default values </summary>
        public override void Initialize(Unit.ConvertFactor factor)
        {
            // Base defaults are applied first, and each parameter is set only if it is still null.
            base.Initialize(factor);

            if (C10 == null)
            {
                // C10 and C01 share the default 136775.0 times the F/L^2 factor. With a factor of
                // 1 both become 136775; without a factor both are 1.0.
                C10 = new Variable(factor == null ? "1.0" : (136775.0 * factor["F/L^2"]).ToString());
            }
            if (C01 == null)
            {
                C01 = new Variable(factor == null ? "1.0" : (136775.0 * factor["F/L^2"]).ToString());
            }
            if (D == null)
            {
                // D is a fixed string and is not scaled by the factor.
                D = new Variable("0.002");
            }
        }

        #region Implement Link
        /// <summary> This function is called when objNotifier need to update because of link. </summary>
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            DestroyEventArgs destroyEA = arg as DestroyEventArgs;
            if (destroyEA != null)
            {
                // Only the LinkerLinkingObjectIsRemoved case is handled here; other destroy types
                // and other events go straight to the base.
                if (DestroyType.LinkerLinkingObjectIsRemoved == destroyEA.Type)
                {
                    if (objNotifier == C10)
                    {
                        // Keeping the old Variable in temp leaves its Value readable while the
                        // setter swaps in a fresh Variable.
                        Variable temp = this.C10; this.C10 = new Variable(temp.Value);
                    }
                    else if (objNotifier == C01)
                    {
                        Variable temp = this.C01; this.C01 = new Variable(temp.Value);
                    }
                    else if (objNotifier == D)
                    {
                        Variable temp = this.D; this.D = new Variable(temp.Value);
                    }
                }
            }

            base.LinkRequestUpdate(objNotifier, arg);
        }
        #endregion

        #region Template
        /// <summary> Write template, use when template is changed. </summary>
        protected override void WriteTemplateImpl(XmlWriter writer)
        {
            // The layout is the MooneyRivlin element, the base section, then C10, C01 and D.
            // ReadTemplateImpl reads them back in this order.
            writer.WriteStartElement("MooneyRivlin");

            base.WriteTemplateImpl(writer);

            WriteVariable("C10", C10, writer);
            WriteVariable("C01", C01, writer);
            WriteVariable("D", D, writer);

            writer.WriteEndElement();
        }

        protected override void ReadTemplateImpl(XmlReader reader)
        {
            reader.MoveToContent();
            XmlReader subtree = reader.ReadSubtree();
            try
            {
                subtree.ReadToDescendant("MooneyRivlin");
                // The base section is expected as a child element named Hyper.
                subtree.ReadToDescendant("Hyper");
                base.ReadTemplateImpl(subtree);

                // Positions the reader on C10; the next reads assume C01 and D follow it.
                subtree.ReadToNextSibling("C10");
                ReadVariable("C10", C10, subtree);
                ReadVariable("C01", C01, subtree);
                ReadVariable("D", D, subtree);
            }
            finally
            {
                // Closing the subtree in finally hands control back to the outer reader even when
                // a read fails; any whitespace left is then skipped.
                subtree.Close();
                if (reader.NodeType == XmlNodeType.Whitespace) // 不加這個條件，會read error.
                {
                    reader.MoveToContent();
                }
            }
        }
        #endregion

        #region Member Variable
        private Child<Variable, ObjectBase.Update> m_C10;
        private Child<Variable, ObjectBase.Update> m_C01;
        private Child<Variable, ObjectBase.Update> m_D;
        #endregion

        #region Public Properties
        /// <summary>
        /// Setters replace only the wrapped Variable, keeping the wrapper made in the constructor.
        /// </summary>
        public Variable C10 { get { return m_C10; } set { m_C10.Object = value; } }
        public Variable C01 { get { return m_C01; } set { m_C01.Object = value; } }
        public Variable D { get { return m_D; } set { m_D.Object = value; } }
        #endregion
    }
}
