/*
 * Defines a linear isotropic material that holds eight scalar values (Young's and shear moduli,
 * Poisson and damping ratios, and four thermal values) as owned Variable children, plus two flags
 * and a heat-capacity matrix choice. The constructors create the eight child wrappers empty.
 * Initialize then fills only those still null, scaling most defaults through a unit factor.
 * LinkRequestUpdate swaps a removed Variable for a fresh copy of its value before passing the
 * event to the base class. The template writer and reader persist only the first four values, in a
 * fixed order the reader relies on, and OnDeserialization recreates thermal wrappers absent after
 * deserialization.
 */
using System;
using System.Xml;
using System.Diagnostics; // Trace
using System.ComponentModel; // Browsable
using System.Runtime.Serialization; // Serializable
using System.Text; // StringBuilder
using System.Windows.Forms; // MessageBox
using System.Collections.Generic; // SortedDictionary
using System.Threading; // Monitor
using System.IO; // File
using System.Xml.Serialization; // XmlIgnore
using System.Linq; // Sum

using IXRANEX.Managed.ExceptionMessage;
using IXRANEX.Managed.Collections;

namespace IXRANEX.Managed.Material
{
    /// <summary>
    /// Both constructors must create every wrapper, because every property setter writes through
    /// one. Outside the constructors, wrappers are only created in OnDeserialization.
    /// </summary>
    [Serializable]
    public class ISO : MaterialBase
    {
        /// <summary> Constructors </summary>
        public ISO()
        {
            // Each wrapper starts with no Variable, so until Initialize runs, its null checks see
            // every property as unset.
            m_yModulus = new Child<Variable, ObjectBase.Update>(this);
            m_sModulus = new Child<Variable, ObjectBase.Update>(this);
            m_poiRatio = new Child<Variable, ObjectBase.Update>(this);
            m_zeta = new Child<Variable, ObjectBase.Update>(this);
            m_thermalExpansionCoefficient = new Child<Variable, ObjectBase.Update>(this);
            m_thermalConductivity = new Child<Variable, ObjectBase.Update>(this);
            m_specificHeat = new Child<Variable, ObjectBase.Update>(this);
            m_referenceTemperature = new Child<Variable, ObjectBase.Update>(this);

            // These defaults are assigned directly rather than through SetDisableHScaleFactor and
            // SetUseShearModulusWithUserInput, so construction never calls SetModified.
            DisableHScaleFactor = true;
            UseShearModulusWithUserInput = false;
            m_capacityMatrix = CapacityMatrix.Diagonal;
        }

        public ISO(string strName)
            : base(strName)
        {
            // Same setup as the parameterless constructor, run after the base constructor has
            // taken the name; the two bodies have to be kept in step.
            m_yModulus = new Child<Variable, ObjectBase.Update>(this);
            m_sModulus = new Child<Variable, ObjectBase.Update>(this);
            m_poiRatio = new Child<Variable, ObjectBase.Update>(this);
            m_zeta = new Child<Variable, ObjectBase.Update>(this);
            m_thermalExpansionCoefficient = new Child<Variable, ObjectBase.Update>(this);
            m_thermalConductivity = new Child<Variable, ObjectBase.Update>(this);
            m_specificHeat = new Child<Variable, ObjectBase.Update>(this);
            m_referenceTemperature = new Child<Variable, ObjectBase.Update>(this);

            DisableHScaleFactor = true;
            UseShearModulusWithUserInput = false;
            m_capacityMatrix = CapacityMatrix.Diagonal;
        }

        /// <summary> Initialize default values </summary>
        public override void Initialize(Unit.ConvertFactor factor)
        {
            // Base defaults are applied first. Each property below is filled only when it still
            // reads null, so a second call, or a call on a loaded material, keeps existing values.
            base.Initialize(factor);

            if (YoungsModulus == null)
            {
                // With a factor, 206940.0 is multiplied by the F/L^2 factor and then by 1.0e6; a
                // factor of 1 gives 206940000000. Without a factor the value is the placeholder
                // 1.0.
                YoungsModulus = new Variable(factor == null ? "1.0" : (206940.0 * factor["F/L^2"] * 1.0e6).ToString());
            }
            if (ShearModulus == null)
            {
                // Unlike Young's modulus, this default gets no 1.0e6 multiplier; a factor of 1
                // yields 80333900000.
                ShearModulus = new Variable(factor == null ? "1.0" : (80333900000.0 * factor["F/L^2"]).ToString());
            }
            if (PoissonRatio == null)
            {
                // Poisson ratio and damping ratio take fixed strings whether or not a factor is
                // given.
                PoissonRatio = new Variable("0.288");
            }
            if (DampingRatio == null)
            {
                DampingRatio = new Variable("0.001");
            }
            if (ThermalExpansionCoefficient == null)
            {
                // Scaled by the factor's 1/K entry; with no factor, the 1.2e-5 used here matches
                // what OnDeserialization restores.
                ThermalExpansionCoefficient = new Variable(factor == null ? "1.2e-5" : (0.000012 * factor["1/K"]).ToString());
            }
            if (ThermalConductivity == null)
            {
                // The null-factor fallback is the unscaled 60.5, as restored in OnDeserialization.
                ThermalConductivity = new Variable(factor == null ? "60.5" : (60.5 * factor["P/LK"]).ToString());
            }
            if (SpecificHeat == null)
            {
                // Scaled by the factor's W/MK entry; the no-factor fallback 434.0 matches
                // OnDeserialization.
                SpecificHeat = new Variable((factor == null ? "434.0" : (434.0 * factor["W/MK"]).ToString()));
            }
            if (ReferenceTemperature == null)
            {
                double dReferenceTemp = 0.0;
                if (factor != null)
                {
                    // The temperature is converted with CalculateShiftingUnit instead of being
                    // multiplied like the other defaults. The input is 27.0 in K.
                    dReferenceTemp = factor.CalculateShiftingUnit("K", 27.0);
                }
                else
                {
                    dReferenceTemp = 27.0;
                }

                ReferenceTemperature = new Variable(dReferenceTemp.ToString());
            }
        }

        #region Implement Link
        /// <summary> This function is called when objNotifier need to update because of link. </summary>
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            // Only destroy notifications are handled here; any other link event goes straight to
            // the base call at the end.
            DestroyEventArgs destroyEA = arg as DestroyEventArgs;
            if (destroyEA != null)
            {
                // When the object a linked Variable points at is removed, the property that is the
                // notifier gets a new Variable built from its Value alone, so the material keeps
                // its number.
                if (DestroyType.LinkerLinkingObjectIsRemoved == destroyEA.Type)
                {
                    // The notifier is matched by reference against each property in turn. At most
                    // one branch runs, and a notifier matching none of them changes nothing here.
                    if (objNotifier == YoungsModulus)
                    {
                        // The old instance is kept in temp first, because the setter replaces what
                        // the property returns.
                        Variable temp = this.YoungsModulus; this.YoungsModulus = new Variable(temp.Value);
                    }
                    else if (objNotifier == ShearModulus)
                    {
                        Variable temp = this.ShearModulus; this.ShearModulus = new Variable(temp.Value);
                    }
                    else if (objNotifier == PoissonRatio)
                    {
                        Variable temp = this.PoissonRatio; this.PoissonRatio = new Variable(temp.Value);
                    }
                    else if (objNotifier == DampingRatio)
                    {
                        Variable temp = this.DampingRatio; this.DampingRatio = new Variable(temp.Value);
                    }
                    else if (objNotifier == ThermalExpansionCoefficient)
                    {
                        Variable temp = this.ThermalExpansionCoefficient; this.ThermalExpansionCoefficient = new Variable(temp.Value);
                    }
                    else if (objNotifier == ThermalConductivity)
                    {
                        Variable temp = this.ThermalConductivity; this.ThermalConductivity = new Variable(temp.Value);
                    }
                    else if (objNotifier == SpecificHeat)
                    {
                        Variable temp = this.SpecificHeat; this.SpecificHeat = new Variable(temp.Value);
                    }
                    else if (objNotifier == ReferenceTemperature)
                    {
                        Variable temp = this.ReferenceTemperature; this.ReferenceTemperature = new Variable(temp.Value);
                    }
                }
                else if (destroyEA.Type == DestroyType.BaseObjectIsRemoved &&
                         Attributes.ContainsKey("AttributeNotDeleteFromNavigator"))
                {
                    // The same replacement runs when the base object is removed and this material
                    // carries the AttributeNotDeleteFromNavigator attribute. Without that
                    // attribute, nothing is replaced in this case.
                    if (objNotifier == YoungsModulus)
                    {
                        Variable temp = this.YoungsModulus; this.YoungsModulus = new Variable(temp.Value);
                    }
                    else if (objNotifier == ShearModulus)
                    {
                        Variable temp = this.ShearModulus; this.ShearModulus = new Variable(temp.Value);
                    }
                    else if (objNotifier == PoissonRatio)
                    {
                        Variable temp = this.PoissonRatio; this.PoissonRatio = new Variable(temp.Value);
                    }
                    else if (objNotifier == DampingRatio)
                    {
                        Variable temp = this.DampingRatio; this.DampingRatio = new Variable(temp.Value);
                    }
                    else if (objNotifier == ThermalExpansionCoefficient)
                    {
                        Variable temp = this.ThermalExpansionCoefficient; this.ThermalExpansionCoefficient = new Variable(temp.Value);
                    }
                    else if (objNotifier == ThermalConductivity)
                    {
                        Variable temp = this.ThermalConductivity; this.ThermalConductivity = new Variable(temp.Value);
                    }
                    else if (objNotifier == SpecificHeat)
                    {
                        Variable temp = this.SpecificHeat; this.SpecificHeat = new Variable(temp.Value);
                    }
                    else if (objNotifier == ReferenceTemperature)
                    {
                        Variable temp = this.ReferenceTemperature; this.ReferenceTemperature = new Variable(temp.Value);
                    }
                }
            }

            // The base class always receives the event, and it does so after any replacement
            // above.
            base.LinkRequestUpdate(objNotifier, arg);
        }
        #endregion

        #region Template
        /// <summary> Write template, use when template is changed. </summary>
        protected override void WriteTemplateImpl(XmlWriter writer)
        {
            // The ISO element wraps the base class's section followed by four variables;
            // ReadTemplateImpl depends on this exact order.
            writer.WriteStartElement("ISO");

            base.WriteTemplateImpl(writer);

            // Only these four values go into the template. The thermal values, the flags and the
            // capacity matrix are not written.
            WriteVariable("YoungsModulus", YoungsModulus, writer);
            WriteVariable("ShearModulus", ShearModulus, writer);
            WriteVariable("PoissonRatio", PoissonRatio, writer);
            WriteVariable("DampingRatio", DampingRatio, writer);

            writer.WriteEndElement();
        }

        protected override void ReadTemplateImpl(XmlReader reader)
        {
            // The subtree reader confines the reads below to the current element.
            reader.MoveToContent();
            XmlReader subtree = reader.ReadSubtree();

            try
            {
                subtree.ReadToDescendant("ISO");
                // The base section is expected as a child element named Base, and
                // base.ReadTemplateImpl reads it from that position.
                subtree.ReadToDescendant("Base");
                base.ReadTemplateImpl(subtree);

                // Moves to the first variable. The following reads assume the write order
                // YoungsModulus, ShearModulus, PoissonRatio, DampingRatio.
                subtree.ReadToNextSibling("YoungsModulus");
                ReadVariable("YoungsModulus", YoungsModulus, subtree);
                ReadVariable("ShearModulus", ShearModulus, subtree);
                ReadVariable("PoissonRatio", PoissonRatio, subtree);
                ReadVariable("DampingRatio", DampingRatio, subtree);
            }
            finally
            {
                // Closing the subtree in finally hands control back to the outer reader even when
                // a read throws.
                subtree.Close();
                if (reader.NodeType == XmlNodeType.Whitespace) // 不加這個條件，會read error.
                {
                    // MoveToContent skips the whitespace to the next content node.
                    reader.MoveToContent();
                }
            }
        }
        #endregion

        #region Public Fucntion
        public void SetDisableHScaleFactor(bool bFactor)
        {
            // SetModified is called only on an actual change, and before the new value is stored.
            // Assigning DisableHScaleFactor directly skips it.
            if (DisableHScaleFactor != bFactor)
            {
                this.SetModified();
                DisableHScaleFactor = bFactor;
            }
        }

        public void SetUseShearModulusWithUserInput(bool bInput)
        {
            // Same change-only rule as SetDisableHScaleFactor.
            if (UseShearModulusWithUserInput != bInput)
            {
                this.SetModified();
                UseShearModulusWithUserInput = bInput;
            }
        }
        #endregion

        #region Private Function
        /// <summary> By future update, 不能指定NULL 給Serializable . </summary>
        protected override void OnDeserialization(object sender)
        {
            // Base fixups run first. A thermal wrapper that is still null is recreated with its
            // unscaled default, so the property setters have a wrapper to write into.
            base.OnDeserialization(sender);

            // These restored values ignore units and equal Initialize's no-factor fallbacks,
            // including 27.0 for the reference temperature.
            if (m_thermalExpansionCoefficient == null) { m_thermalExpansionCoefficient = new Child<Variable, ObjectBase.Update>(this, new Variable("1.2e-5")); }
            if (m_thermalConductivity == null) { m_thermalConductivity = new Child<Variable, ObjectBase.Update>(this, new Variable("60.5")); }
            if (m_specificHeat == null) { m_specificHeat = new Child<Variable, ObjectBase.Update>(this, new Variable("434.0")); }
            if (m_referenceTemperature == null) { m_referenceTemperature = new Child<Variable, ObjectBase.Update>(this, new Variable("27.0")); }
        }
        #endregion

        #region Member Variable
        /// <summary>
        /// These owned wrappers sit behind the public properties, each created in the constructors
        /// with this material as its owner.
        /// </summary>
        private Child<Variable, ObjectBase.Update> m_yModulus;
        private Child<Variable, ObjectBase.Update> m_sModulus;
        private Child<Variable, ObjectBase.Update> m_poiRatio;
        private Child<Variable, ObjectBase.Update> m_zeta;
        private Child<Variable, ObjectBase.Update> m_thermalExpansionCoefficient;
        private Child<Variable, ObjectBase.Update> m_thermalConductivity;
        private Child<Variable, ObjectBase.Update> m_specificHeat;
        private Child<Variable, ObjectBase.Update> m_referenceTemperature;
        #endregion

        #region Public Properties
        /// <summary>
        /// Getters return the wrapper, and setters replace only the wrapped Variable, so the
        /// wrapper created in the constructor stays in place.
        /// </summary>
        public Variable YoungsModulus { get { return m_yModulus; } set { m_yModulus.Object = value; } }
        public Variable ShearModulus { get { return m_sModulus; } set { m_sModulus.Object = value; } }
        public Variable PoissonRatio { get { return m_poiRatio; } set { m_poiRatio.Object = value; } }
        public Variable DampingRatio { get { return m_zeta; } set { m_zeta.Object = value; } }
        public Variable ThermalExpansionCoefficient { get { return m_thermalExpansionCoefficient; } set { m_thermalExpansionCoefficient.Object = value; } }
        public Variable ThermalConductivity { get { return m_thermalConductivity; } set { m_thermalConductivity.Object = value; } }
        public Variable SpecificHeat { get { return m_specificHeat; } set { m_specificHeat.Object = value; } }
        public Variable ReferenceTemperature { get { return m_referenceTemperature; } set { m_referenceTemperature.Object = value; } }

        /// <summary>
        /// These are plain auto-properties: setting them does not call SetModified, unlike the two
        /// Set methods above.
        /// </summary>
        public bool DisableHScaleFactor { get; set; }
        public bool UseShearModulusWithUserInput { get; set; }

        /// <summary>
        /// ISONonlinearThermal also uses this enum for its own heat-capacity choice; new materials
        /// start at Diagonal.
        /// </summary>
        public enum CapacityMatrix { Consistent, Diagonal };

        private CapacityMatrix m_capacityMatrix;

        public CapacityMatrix HeatCapacityMatrix
        {
            get { return m_capacityMatrix; }
            set
            {
                // Marks the material modified only when the value changes, and does so before
                // storing it.
                if (m_capacityMatrix != value)
                {
                    this.SetModified();
                    m_capacityMatrix = value;
                }
            }
        }

        #endregion
    }
}
