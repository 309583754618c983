/*
 * Holds solver tuning values for dynamic, static, thermal and eigenvalue analyses as
 * XML-serializable objects. Each value sits in a private auto-property and is exposed through a
 * public wrapper. The wrapper's XmlElement tag keeps the XML element name equal to the private
 * name. Every wrapper setter first calls SetModified, which forwards to the LinkContainer given
 * through OwnerLinkContainer; with no owner assigned, setting a value only stores it. Static and
 * thermal parameters inherit the dynamic set and its owner handling, while the eigenvalue
 * parameters repeat that handling in a separate class.
 */
using System;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
    /// <summary>
    /// 모든 솔버 타입에 대한 공통 정의
    /// </summary>
    [Serializable]
    public class AnalysisParameterDynamic
    {
        /// <summary>
        /// 에러 허용 수렴 오차 값
        /// </summary>
        private double ConvergenceErrorTol { get; set; }
        /// <summary>
        /// The XML element name comes from this tag, not from the public property name. Renaming
        /// the property leaves stored XML readable, but changing the tag string changes which
        /// element is read and written.
        /// </summary>
        [XmlElement("ConvergenceErrorTol")]
        public double ConvergenceErrorTolerance
        {
            get { return ConvergenceErrorTol; }
            // SetModified runs on every assignment, even when the new value equals the old one, so
            // re-assigning an unchanged value still flags the owner.
            set { SetModified(); ConvergenceErrorTol = value; }
        }
        /// <summary>
        /// 수치 감쇠 값
        /// </summary>
        private double NumericalDamping { get; set; }
        [XmlElement("NumericalDamping")]
        public double NumericalDampingValue
        {
            get { return NumericalDamping; }
            set { SetModified(); NumericalDamping = value; }
        }
        /// <summary>
        /// 초기 스텝 값
        /// </summary>
        private double InitStepSize { get; set; }
        [XmlElement("InitStepSize")]
        public double InitialStepSize
        {
            get { return InitStepSize; }
            set { SetModified(); InitStepSize = value; }
        }
        /// <summary>
        /// 최대 스텝 값
        /// </summary>
        private double MaxStepSize { get; set; }
        [XmlElement("MaxStepSize")]
        public double MaximumStepSize
        {
            get { return MaxStepSize; }
            set { SetModified(); MaxStepSize = value; }
        }
        /// <summary>
        /// 최소 스텝 값
        /// </summary>
        private double MinStepSize { get; set; }
        [XmlElement("MinStepSize")]
        public double MinimumStepSize
        {
            get { return MinStepSize; }
            set { SetModified(); MinStepSize = value; }
        }
        /// <summary>
        /// 스텝 크기의 증감비
        /// </summary>
        private double StepFactor { get; set; }
        [XmlElement("StepFactor")]
        public double StepFactorValue
        {
            get { return StepFactor; }
            set { SetModified(); StepFactor = value; }
        }
        /// <summary>
        /// 최대 허용 수렴 회수
        /// </summary>
        private int MaxConvergence { get; set; }
        [XmlElement("MaxConvergence")]
        public int MaximumConvergence
        {
            get { return MaxConvergence; }
            set { SetModified(); MaxConvergence = value; }
        }

        /// <summary>
        /// Excluded from runtime serialization; the property below has no getter, so XmlSerializer
        /// does not write it either, and the owner has to be assigned again after loading.
        /// </summary>
        [NonSerialized]
        private LinkContainer m_Owner;
        public LinkContainer OwnerLinkContainer
        {
            set { m_Owner = value; }
        }
        /// <summary>
        /// Tells the owning container that a value changed; does nothing while no owner is
        /// assigned, which is the state right after construction.
        /// </summary>
        protected void SetModified()
        {
            if (m_Owner != null)
                m_Owner.SetModified();
        }

        public AnalysisParameterDynamic()
        {
        }
    }

    /// <summary>
    /// 정해석에 대한 솔버 해석 파라미터 값 정의
    /// </summary>
    [Serializable]
    public class AnalysisParameterStatic : AnalysisParameterDynamic
    {
        /// <summary>
        /// 최대 비평형력 허용 수렴 반복 횟수
        /// </summary>
        private int MaxInterGlobalLoop { get; set; }
        [XmlElement("MaxInterGlobalLoop")]
        public int MaximumInterGlobalLoop
        {
            get { return MaxInterGlobalLoop; }
            // Like every wrapper here, this setter notifies before storing and does not compare
            // with the old value.
            set { SetModified(); MaxInterGlobalLoop = value; }
        }
        /// <summary>
        /// 해석 방법 : 자동 / 모션 스텝마다 수행
        /// </summary>
        public enum JacobianEvaluationType { Auto = 1, EveryTime };
        private JacobianEvaluationType JacobianEvalType { get; set; }
        [XmlElement("JacobianEvalType")]
        public JacobianEvaluationType TypeOfJacobianEval
        {
            get { return JacobianEvalType; }
            set { SetModified(); JacobianEvalType = value; }
        }
        /// <summary>
        /// 출력 파일 여부
        /// </summary>
        private bool OutputFlag { get; set; }
        [XmlElement("OutputFlag")]
        public bool OutputFileFlag
        {
            get { return OutputFlag; }
            set { SetModified(); OutputFlag = value; }
        }
        /// <summary>
        /// 선형 해석 모드
        /// </summary>
        private bool LinearAnalysis { get; set; }
        [XmlElement("LinearAnalysis")]
        public bool UseLinearAnalysis
        {
            get { return LinearAnalysis; }
            set { SetModified(); LinearAnalysis = value; }
        }
        /// <summary>
        /// 강체 모드 검사 않함
        /// </summary>
        private bool NonLinearAnalysisWithoutRigidMode { get; set; }
        [XmlElement("NonLinearAnalysisWithoutRigidMode")]
        public bool UseNonLinearAnalysisWithoutRigidMode
        {
            get { return NonLinearAnalysisWithoutRigidMode; }
            set { SetModified(); NonLinearAnalysisWithoutRigidMode = value; }
        }
        /// <summary>
        /// 풀이 방식 : 비동시 / 동시
        /// </summary>
        public enum SolvingType { NonSimultaneous = 0, Simultaneous };
        private SolvingType Type { get; set; }
        [XmlElement("Type")]
        public SolvingType TypeForSolving
        {
            get { return Type; }
            set { SetModified(); Type = value; }
        }

        public AnalysisParameterStatic() : base()
        {
        }
    }

    /// <summary>
    /// 비연성 해석에 대한 솔버 해석 파라미터 값 정의
    /// </summary>
    [Serializable]
    public class AnalysisParameterEigenvalue
    {
        /// <summary>
        /// 제어 모드
        /// </summary>
        public enum AnalysisType { System, Component };
        /// <summary>
        /// System is the first member and so the value held before TypeForAnalysis is set.
        /// </summary>
        private AnalysisType Type { get; set; }
        [XmlElement("Type")]
        public AnalysisType TypeForAnalysis
        {
            get { return Type; }
            set { SetModified(); Type = value; }
        }
        /// <summary>
        /// 해석 파라메터
        /// </summary>
        private EigenvalueAnalysisParameter Parameter { get; set; }
        /// <summary>
        /// Holds a reference to a separate parameter object; assigning a new one marks this
        /// object's owner modified, but changes made inside that object go to its own owner, if
        /// any.
        /// </summary>
        [XmlElement("Parameter")]
        public EigenvalueAnalysisParameter EigenParameter
        {
            get { return Parameter; }
            set { SetModified(); Parameter = value; }
        }

        /// <summary>
        /// Same owner handling as in AnalysisParameterDynamic, written out again because this class
        /// does not derive from it.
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

    /// <summary>
    /// 열해석에 대한 솔버 해석 파라미터 값 정의
    /// </summary>
    [Serializable]
    public class AnalysisParameterThermal : AnalysisParameterDynamic
    {
        /// <summary>
        /// 정상상태 해석
        /// </summary>
        private bool SteadyStateAnalysis { get; set; }
        /// <summary>
        /// The only value this class adds to the inherited step, damping and convergence settings.
        /// </summary>
        [XmlElement("SteadyStateAnalysis")]
        public bool UseSteadyStateAnalysis
        {
            get { return SteadyStateAnalysis; }
            set { SetModified(); SteadyStateAnalysis = value; }
        }

        public AnalysisParameterThermal() : base()
        {
        }
    }
}
