/*
 * Defines an isotropic material whose Young's modulus and three thermal properties are splines
 * held through links. Poisson ratio, damping ratio and reference temperature stay owned Variable
 * children. The constructors create all wrappers empty and set the flag and capacity matrix
 * defaults. Initialize fills only the three Variables, leaving every spline unset. Each spline has
 * an XML-ignored ISpline property for code and a Linker-typed twin that XML serialization reads
 * and writes, and LinkRequestUpdate replaces a removed Variable with a copy of its value.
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
    /// <summary>
    /// Both constructors must create every wrapper, because every property setter writes through
    /// one.
    /// </summary>
    [Serializable]
    public class ISONonlinearThermal : MaterialBase
    {
        /// <summary> Constructors </summary>
        public ISONonlinearThermal()
        {
            m_lnkYModulusSpline = new Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);
            m_poiRatio = new Child<Variable, ObjectBase.Update>(this);
            m_zeta = new Child<Variable, ObjectBase.Update>(this);

            // Starts true, as in ISO.
            m_bDisableHScaleFactor = true;

            m_lnkThermalExpansionCoefficient = new Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);
            m_lnkThermalConductivity = new Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);
            m_lnkSpecificHeat = new Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);

            m_referenceTemperature = new Child<Variable, ObjectBase.Update>(this);

            // The capacity matrix uses ISO's enum and starts at Diagonal, matching ISO.
            m_capacityMatrix = ISO.CapacityMatrix.Diagonal;
        }

        public ISONonlinearThermal(string strName)
            : base(strName)
        {
            // Mirrors the parameterless constructor, run after the base constructor takes the
            // name.
            m_lnkYModulusSpline = new Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);
            m_poiRatio = new Child<Variable, ObjectBase.Update>(this);
            m_zeta = new Child<Variable, ObjectBase.Update>(this);


            m_bDisableHScaleFactor = true;

            m_lnkThermalExpansionCoefficient = new Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);
            m_lnkThermalConductivity = new Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);
            m_lnkSpecificHeat = new Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None>(this);

            m_referenceTemperature = new Child<Variable, ObjectBase.Update>(this);

            m_capacityMatrix = ISO.CapacityMatrix.Diagonal;
        }

        /// <summary> Initialize default values </summary>
        public override void Initialize(Unit.ConvertFactor factor)
        {
            // Only the three Variables get defaults, and only when they still read null. The four
            // splines are left unset here.
            base.Initialize(factor);

            if (PoissonRatio == null)
            {
                // Same fixed defaults as ISO, applied whether or not a factor is given.
                PoissonRatio = new Variable("0.288");
            }
            if (DampingRatio == null)
            {
                DampingRatio = new Variable("0.001");
            }
            if (ReferenceTemperature == null)
            {
                double dReferenceTemp = 0.0;
                if (factor != null)
                {
                    // The reference temperature is converted with CalculateShiftingUnit from 27.0
                    // in K, the same default ISO uses.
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
            // Only destroy events whose notifier is one of the three Variables are handled here.
            // Spline links and all other events pass to the base unchanged.
            DestroyEventArgs destroyEA = arg as DestroyEventArgs;
            if (destroyEA != null)
            {
                // The removed Variable is swapped for a new one built from its Value, so the
                // number survives the removal.
                if (DestroyType.LinkerLinkingObjectIsRemoved == destroyEA.Type)
                {
                    if (objNotifier == PoissonRatio)
                    {
                        Variable temp = this.PoissonRatio; this.PoissonRatio = new Variable(temp.Value);
                    }
                    else if (objNotifier == DampingRatio)
                    {
                        Variable temp = this.DampingRatio; this.DampingRatio = new Variable(temp.Value);
                    }
                    else if (objNotifier == ReferenceTemperature)
                    {
                        Variable temp = this.ReferenceTemperature; this.ReferenceTemperature = new Variable(temp.Value);
                    }

                }
                else if (destroyEA.Type == DestroyType.BaseObjectIsRemoved &&
                         Attributes.ContainsKey("AttributeNotDeleteFromNavigator"))
                {
                    // This branch applies only when the base object is removed and the
                    // AttributeNotDeleteFromNavigator attribute is present.
                    if (objNotifier == PoissonRatio)
                    {
                        Variable temp = this.PoissonRatio; this.PoissonRatio = new Variable(temp.Value);
                    }
                    else if (objNotifier == DampingRatio)
                    {
                        Variable temp = this.DampingRatio; this.DampingRatio = new Variable(temp.Value);
                    }
                    else if (objNotifier == ReferenceTemperature)
                    {
                        Variable temp = this.ReferenceTemperature; this.ReferenceTemperature = new Variable(temp.Value);
                    }
                }
            }

            // Always called, after any replacement above.
            base.LinkRequestUpdate(objNotifier, arg);
        }
        #endregion

        #region Public Property
        /// <summary>
        /// Hidden from XML so the spline is persisted only through the Linker property below.
        /// </summary>
        [XmlIgnore]
        public ISpline YModulusSpline
        {
            get { return m_lnkYModulusSpline.Object; }
            set { m_lnkYModulusSpline.Object = value; }
        }

        /// <summary>
        /// Serialized as a Linker&lt;ISpline&gt;. The setter copies only the incoming Object into
        /// the existing link, so the link created in the constructor with this material is kept.
        /// </summary>
        [XmlElement("YModulusSpline", typeof(Linker<ISpline>))]
        public Linker<ISpline> _YModulusSpline
        {
            get { return m_lnkYModulusSpline; }
            set { m_lnkYModulusSpline.Object = value.Object; }
        }

        public Variable PoissonRatio { get { return m_poiRatio; } set { m_poiRatio.Object = value; } }
        public Variable DampingRatio { get { return m_zeta; } set { m_zeta.Object = value; } }

        /// <summary>
        /// Thermal expansion, conductivity and specific heat follow the same pair pattern: an
        /// XML-ignored ISpline accessor plus a Linker accessor used for serialization.
        /// </summary>
        [XmlIgnore]
        public ISpline ThermalExpansionCoefficientSpline
        {
            get { return m_lnkThermalExpansionCoefficient.Object; }
            set { m_lnkThermalExpansionCoefficient.Object = value; }
        }

        [XmlElement("ThermalExpansionCoefficientSpline", typeof(Linker<ISpline>))]
        public Linker<ISpline> _ThermalExpansionCoefficientSpline
        {
            get { return m_lnkThermalExpansionCoefficient; }
            set { m_lnkThermalExpansionCoefficient.Object = value.Object; }
        }

        [XmlIgnore]
        public ISpline ThermalConductivitySpline
        {
            get { return m_lnkThermalConductivity.Object; }
            set { m_lnkThermalConductivity.Object = value; }
        }

        [XmlElement("ThermalConductivitySpline", typeof(Linker<ISpline>))]
        public Linker<ISpline> _ThermalConductivitySpline
        {
            get { return m_lnkThermalConductivity; }
            set { m_lnkThermalConductivity.Object = value.Object; }
        }

        [XmlIgnore]
        public ISpline SpecificHeatSpline
        {
            get { return m_lnkSpecificHeat.Object; }
            set { m_lnkSpecificHeat.Object = value; }
        }

        [XmlElement("SpecificHeatSpline", typeof(Linker<ISpline>))]
        public Linker<ISpline> _SpecificHeatSpline
        {
            get { return m_lnkSpecificHeat; }
            set { m_lnkSpecificHeat.Object = value.Object; }
        }

        /// <summary>
        /// The reference temperature is the only thermal value kept as a scalar Variable rather
        /// than a spline.
        /// </summary>
        public Variable ReferenceTemperature { get { return m_referenceTemperature; } set { m_referenceTemperature.Object = value; } }

        /// <summary>
        /// The setter stores the value without calling SetModified.
        /// </summary>
        public bool DisableHScaleFactor
        {
            get { return m_bDisableHScaleFactor; }
            set { m_bDisableHScaleFactor = value; }
        }

        private ISO.CapacityMatrix m_capacityMatrix;

        public ISO.CapacityMatrix HeatCapacityMatrix
        {
            get { return m_capacityMatrix; }
            set
            {
                // SetModified runs only on a real change, before the value is stored.
                if (m_capacityMatrix != value)
                {
                    this.SetModified();
                    m_capacityMatrix = value;
                }
            }
        }

        #endregion

        #region Member Variable
        /// <summary>
        /// Link wrappers take Update, Destroy and None type arguments, while Child wrappers take
        /// only Update.
        /// </summary>
        private Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None> m_lnkYModulusSpline;
        private Child<Variable, ObjectBase.Update> m_poiRatio;
        private Child<Variable, ObjectBase.Update> m_zeta;

        private bool m_bDisableHScaleFactor;

        private Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None> m_lnkThermalExpansionCoefficient;
        private Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None> m_lnkThermalConductivity;
        private Link<ISpline, ObjectBase.Update, ObjectBase.Destroy, ObjectBase.None> m_lnkSpecificHeat;
        private Child<Variable, ObjectBase.Update> m_referenceTemperature;
        #endregion
    }
}
