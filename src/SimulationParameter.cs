/*
 * Stores the solver's simulation times and error tolerances, serialized to XML, and reports
 * changes to an owning LinkContainer through SetModified once OwnerLinkContainer is assigned.
 */
using System;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
    /// <summary>
    /// 해석 시간 설정 파라미터
    /// </summary>
    [Serializable]
    public class SimulationParameter
    {
        /// <summary>
        /// 해석 종료 수렴 오차
        /// </summary>
        private double RelativeError { get; set; }
        [XmlElement("RelativeError")]
        public double RelativeErrorValue
        {
            get { return RelativeError; }
            set { SetModified(); RelativeError = value; }
        }
        /// <summary>
        /// 불완전 구속에서의 허용 오차값
        /// </summary>
        private double m_dRoundErrorOfRedundant;
        /// <summary>
        /// Has no XmlElement tag, so its XML element name is the public property name itself.
        /// </summary>
        public double RoundErrorOfRedundant
        {
            get { return m_dRoundErrorOfRedundant; }
            set { SetModified(); m_dRoundErrorOfRedundant = value; }
        }
        /// <summary>
        /// 해석 시간
        /// </summary>
        private double DynamicSimulationTime { get; set; }
        [XmlElement("DynamicSimulationTime")]
        public double TimeOfDynamicSimulation
        {
            get { return DynamicSimulationTime; }
            set
            {
                // Unlike the tolerance setters, this flags the owner only when the value actually
                // changes; assigning 1 while the time is already 1 leaves the owner unmodified.
                if (value != DynamicSimulationTime)
                {
                    SetModified();
                    DynamicSimulationTime = value;
                }
            }
        }

        private double StaticSimulationTime { get; set; }
        [XmlElement("StaticSimulationTime")]
        public double TimeOfStaticSimulation
        {
            get { return StaticSimulationTime; }
            set
            {
                if (value != StaticSimulationTime)
                {
                    SetModified();
                    StaticSimulationTime = value;
                }
            }
        }

        /// <summary>
        /// Excluded from runtime serialization and write-only, so after loading it stays null until
        /// it is assigned again.
        /// </summary>
        [NonSerialized]
        private LinkContainer m_Owner;
        public LinkContainer OwnerLinkContainer
        {
            set { m_Owner = value; }
        }
        protected void SetModified()
        {
            if (m_Owner != null)
                m_Owner.SetModified();
        }
    }
}
