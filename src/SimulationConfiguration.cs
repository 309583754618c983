/*
 * Holds the full solver configuration for one simulation: solver type, linear solver and Jacobian
 * options, output and PLT settings, file paths, and the dynamic, static, eigenvalue and time
 * parameter objects. The constructor sets up the lists, the extra-config holder, the CheckedLevel
 * flags and the eigenvalue defaults. The dynamic, static and time parameters come only from
 * InitializeConfig or from deserialization, so one of these must run before Replace uses them.
 * Excluded entities are kept both as a link list and as a dictionary keyed by each entity's Key,
 * and every add or remove updates both. OnDeserialization rebuilds that dictionary and fills in
 * values absent from older data, LinkRequestUpdate drops deleted entities, and Clone copies by an
 * XML round trip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using VMHist;

namespace IXRANEX.Managed
{
    /// <summary>
    /// 해석 모드 설정 정보
    /// </summary>
    [Serializable]
    [Obsolete]
    public class SimulationConfiguration : LinkContainer, IEnableManager
    {
        /// <summary>
        /// 솔버 타입 정의
        /// </summary>
        public enum Simulation { Dynamic, Static, Pre, LinearStatic, MeshFreeLinearStatic, Eigenvalue };
        /// <summary>
        /// 판별식(Jac) 유형
        /// </summary>
        public enum Jacobian { ANA = 1, FDM };
        /// <summary>
        /// 메모리 최적화 옵션
        /// </summary>
        public enum MemoryOptimization { SV = 0, CAL };
        /// <summary>
        /// 선형 방정식 솔버 방식
        /// </summary>
        public enum LinearSolver { SLDLT = 0, SLU, LU, AUTO, SUPER = 5 };
        /// <summary>
        /// 강성 계산 유형
        /// </summary>
        public enum LinearProblem { EveryTime = 0, OnlyOne };
        /// <summary>
        /// 위치 계산 유형
        /// </summary>
        public enum NodalCoordinate { INC = 0, MOV };
        /// <summary>
        /// 메쉬 데이터 (솔리드/셀) 출력 여부
        /// </summary>
        public enum MeshDataForOutput { SOLID = 0, SHELL, UserTETRA };
        /// <summary>
        /// 겅신 문제 판정 조건
        /// </summary>
        public enum Criterion { Stress = 0, Strain };
        public enum CriterionSub { Region = 0, Value };

        /// <summary>
        /// 메쉬 프리 섹션에 대한 정보
        /// </summary>
        #region Section for Static Analysis Configuration

        /// <summary>
        /// 모든 부재에 대한 설정 적용
        /// </summary>
        [Obsolete]
        private bool m_bUseMeshFreeAllBodySettings;
        [Obsolete]
        public bool UseMeshFreeAllBodySettings
        {
            get { return m_bUseMeshFreeAllBodySettings; }
            set { m_bUseMeshFreeAllBodySettings = value; }
        }
        /// <summary>
        /// 부가적 정보
        /// </summary>
        [Obsolete]
        private MeshFreeAnalysisLevelGroup m_MeshFreeAnalysisLevelGroup;
        [Obsolete]
        public MeshFreeAnalysisLevelGroup MeshFreeAnalysisLevelGroup
        {
            get { return m_MeshFreeAnalysisLevelGroup; }
            set
            {
                // Null is refused with an exception, so once set the group can be swapped for
                // another object but never cleared.
                if (value == null)
                    throw new Exception("The Analysis Level Group object is null.");
                m_MeshFreeAnalysisLevelGroup = value;
            }
        }

        #endregion //Section for Static Analysis Configuration

        /// <summary>
        /// Gives the lists, the key index, the extra-config holder and the eigenvalue parameters
        /// their starting state. The dynamic, static and time parameter properties stay null here.
        /// </summary>
        public SimulationConfiguration() : base()
        {
            m_lstLnkDisable = new List<Link<ObjectBase, None, Update, None>>();
            m_lstNodalOutput = new List<Link<ObjectBase, None, Update, None>>();
            // The holder is created with this configuration as its parent and then given an empty
            // collection, so the ExtraConfigs setter, which writes into the holder, has a target.
            m_ExtraConfigs = new Child<SimulationConfigurationExtraCollection, Update>(this);
            m_ExtraConfigs.Object = new SimulationConfigurationExtraCollection();

            // Both arrays have 7 entries, one per level index 0 to 6; InitializeCheckedLevel
            // leaves only index 1 checked, and every criterion value starts at 0.
            CheckedLevel = new bool[7];
            CriterionValue = new double[7];
            InitializeCheckedLevel();
            UseLocalRefinement = false;
            // Key index over m_lstLnkDisable that IsEnabled and SetEnable use for lookups; like
            // the list, it starts empty.
            m_dicLnkDisable = new System.Collections.Generic.Dictionary<uint, Link<ObjectBase, None, Update, None>>();

            #region Eigenvalue
            EigenvalueAnalysisParameter = new AnalysisParameterEigenvalue();
            EigenvalueAnalysisParameter.TypeForAnalysis = AnalysisParameterEigenvalue.AnalysisType.System;
            EigenvalueAnalysisParameter.EigenParameter = new EigenvalueAnalysisParameter();
            // Only the inner eigen parameter object is tied to this container, so its changes mark
            // this configuration modified; the outer AnalysisParameterEigenvalue is given no owner
            // here.
            EigenvalueAnalysisParameter.EigenParameter.OwnerLinkContainer = this;
            #endregion
        }

        /// <summary>
        /// Clears all seven flags and then checks level 1; CheckedLevel must already be a 7-entry
        /// array, or the loop throws.
        /// </summary>
        private void InitializeCheckedLevel()
        {
            for (int i = 0; i < 7; i++) CheckedLevel[i] = false;
            CheckedLevel[1] = true;
        }

        /// <summary>
        /// 해석에 설정
        /// </summary>
        //----------------------------------------------------------------------------------
        public void InitializeConfig(string strName)
        {
            // 공통
            var dynamicParameter = new AnalysisParameterDynamic();
            // Replaces the parameter objects with new ones and resets every option to its default.
            // The new objects get no owner, so these assignments mark nothing modified. Dynamic
            // and static parameters share the same tolerance, damping, step and convergence
            // defaults, except for the maximum step: 0.01 for dynamic and 1.0 for static.
            dynamicParameter.ConvergenceErrorTolerance = 0.001;
            dynamicParameter.NumericalDampingValue = 1;
            dynamicParameter.InitialStepSize = 0.0001;
            dynamicParameter.MaximumStepSize = 0.01;
            dynamicParameter.MinimumStepSize = 0.00000001;
            dynamicParameter.StepFactorValue = 2.0;
            dynamicParameter.MaximumConvergence = 10;
            DynamicAnalysisParameter = dynamicParameter;
            var staticParameter = new AnalysisParameterStatic();
            staticParameter.ConvergenceErrorTolerance = 0.001;
            staticParameter.NumericalDampingValue = 1;
            staticParameter.InitialStepSize = 0.0001;
            staticParameter.MaximumStepSize = 1.0;
            staticParameter.MinimumStepSize = 0.00000001;
            staticParameter.StepFactorValue = 2.0;
            staticParameter.MaximumConvergence = 10;
            // Static-only defaults: up to 1000 global loops, Jacobian evaluation in Auto mode, no
            // output file, and linear analysis switched on.
            staticParameter.MaximumInterGlobalLoop = 1000;
            staticParameter.TypeOfJacobianEval = AnalysisParameterStatic.JacobianEvaluationType.Auto;
            staticParameter.OutputFileFlag = false;
            staticParameter.UseLinearAnalysis = true;
            staticParameter.UseNonLinearAnalysisWithoutRigidMode = true;
            StaticAnalysisParameter = staticParameter;
            {   // 시뮬레이션 시간
                // New time parameters: dynamic simulation time 1 and static time 0, with their
                // tolerances; this object also gets no owner.
                var param = new SimulationParameter();
                param.RelativeErrorValue = 0.0005;
                param.RoundErrorOfRedundant = 0.000001;
                param.TimeOfDynamicSimulation = 1;
                param.TimeOfStaticSimulation = 0;
                SimulationParameter = param;
            }

            // 이하 부가 설정
            OutOfCore = false;
            JacobianType = SimulationConfiguration.Jacobian.ANA;
            MemoryOptimizationType = SimulationConfiguration.MemoryOptimization.SV;
            // Runs on one core, with motion-step Jacobian updates off; the value of 10 steps is
            // kept ready for when IsUseMotionStep is switched on.
            NumOfCore = 1;
            IsUseMotionStep = false;
            MotionStepForPositionAnalysis = 10;
            LinearSolverType = SimulationConfiguration.LinearSolver.AUTO;
            JacobianEvalOption = SimulationConfiguration.LinearProblem.EveryTime;
            NodalCoordinateType = SimulationConfiguration.NodalCoordinate.MOV;
            DynamicSimulationStep = 100;
            StaticSimulationStep = 1;
            IncludeStatic = false;
            IncludeEigenvalue = false;
            AppendDateTime = false;
            // Dynamic is the default solver type, with no static or eigenvalue run before it.
            SimulationType = SimulationConfiguration.Simulation.Dynamic;
            ShowAdvancedOption = false;
            SolvingSpeedOption = false;
            AutoSolverProgressBar = true;
            SynchronizeMaximumStepSize = true;
            // Name is the only value taken from the caller; everything else is fixed.
            Name = strName;
            IsUseImportICF = false;
            IsUseExportICF = false;
            ImportICFPath = string.Empty;
            ExportICFPath = string.Empty;
            LevelOfFlexibleBodyForSuperSolver = 0;
            GINFFilePath = string.Empty;
            // Same default that OnDeserialization restores when the stored level is 0.
            GeometryPrecisionLevel = 6;
            CriterionType = Criterion.Stress;
            CriterionSubType = CriterionSub.Region;
            MeshDataForOutputType = MeshDataForOutput.SOLID;
            UserTetraPath = string.Empty;
            IsUsePLT = false;
            SimulationStepPLT = 1;
            ResultPath = string.Empty;
            // If the holder reads back null, a fresh empty collection is put into the existing
            // holder instead of creating a new holder.
            if (ExtraConfigs == null)
                m_ExtraConfigs.Object = new SimulationConfigurationExtraCollection();
        }

        /// <summary>
        /// Update 요청 처리
        /// </summary>
        //----------------------------------------------------------------------------------
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            // Base handling runs first. Only a Deleted notice gets extra work here; any other
            // reason is left to the base.
            base.LinkRequestUpdate(objNotifier, arg);
            switch (arg.Reason)
            {
                // The deleted object is matched by reference against both lists. DisableEntities
                // and NodalOutputEntities return new arrays, so removing from the lists inside
                // these loops does not disturb the arrays being walked. An entity listed twice for
                // nodal output is removed once per listing.
                case NotifyReason.Deleted:
                    // 해석 대상 제외 
                    foreach (var en in DisableEntities)
                        if (en == objNotifier)
                            this.RemoveDisableEntity(en);
                    foreach (var en in NodalOutputEntities)
                        if (en == objNotifier)
                            RemoveNodalOutputEntity(en);
                    break;
            }
        }

        /// <summary>
        /// deserialize an string
        /// </summary>
        //----------------------------------------------------------------------------------
        public virtual SimulationConfiguration DeserializeConfiguration(string strReader)
        {
            // Builds a new configuration from XML text and returns it; the current instance is
            // neither read nor changed. DTD processing is prohibited and no resolver is set, so
            // the text cannot pull in a DTD or external resources.
            XmlSerializer x = new XmlSerializer(typeof(SimulationConfiguration));
            StringReader xmlReader = new StringReader(strReader);
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            return x.Deserialize(XmlReader.Create(xmlReader, settings)) as SimulationConfiguration;
        }

        /// <summary>
        /// 역직렬화 이후 호출된다.
        /// 기초 용도로만 당장은 쓰이고 있음
        /// </summary>
        //----------------------------------------------------------------------------------
        protected override void OnDeserialization(object sender)
        {
            // The steps inside the try fill in values missing from older saved data. Any exception
            // is only traced, and the steps after the catch still run.
            try
            {
                // This method is automatically called after this object is deserialized
                // Any needed post processing should be done here

                // 자동 업그레이드
                // 이전 버전에 없었던 플래그 체크 영역 설정 추가
                base.OnDeserialization(sender);
                // Recreates the holder with this configuration as parent when the data had none,
                // so the ExtraConfigs setter has a target.
                if (m_ExtraConfigs == null)
                    m_ExtraConfigs = new Child<SimulationConfigurationExtraCollection, Update>(this);
                // A missing nodal output list is taken as data saved before nodal output existed,
                // so the PLT options are reset to their defaults along with it.
                if (m_lstNodalOutput == null)
                {
                    m_lstNodalOutput = new List<Link<ObjectBase, None, Update, None>>();
                    IsUsePLT = false;
                    SimulationStepPLT = 1;
                }
                // 0 is read as unset and replaced by the default 6.
                if (GeometryPrecisionLevel == 0)
                    GeometryPrecisionLevel = 6;
                if (CheckedLevel == null)
                {
                    CheckedLevel = new bool[7];
                    InitializeCheckedLevel();
                }
                if (CriterionValue == null)
                    CriterionValue = new double[7];
                // The key index is never stored, so it is rebuilt here from the link list. The
                // first link for each Key goes into the index; later links with the same Key are
                // collected and then taken out of the list. Example: keys 5, 7, 5 give an index
                // holding 5 and 7, and one link for 5 leaves the list.
                m_dicLnkDisable = new Dictionary<uint, Link<ObjectBase, None, Update, None>>();

                System.Collections.Generic.List<Link<ObjectBase, None, Update, None>> lstDuplicates = new System.Collections.Generic.List<Link<ObjectBase, None, Update, None>>();
                foreach (Link<ObjectBase, None, Update, None> link in m_lstLnkDisable)
                {
                    if (m_dicLnkDisable.ContainsKey(link.Object.Key) == false)
                        m_dicLnkDisable.Add(link.Object.Key, link);
                    else
                        lstDuplicates.Add(link);
                }
                if (lstDuplicates.Count != 0)
                {
                    foreach (Link<ObjectBase, None, Update, None> link in lstDuplicates)
                        m_lstLnkDisable.Remove(link);
                }
            }
            catch (Exception ex)
            {
                // Writes the exception to the trace and swallows it, so loading continues with
                // whatever the steps above managed to set.
                Trace.WriteLine(ex.ToString());
            }

            // These steps run outside the try, so the array and the key index exist even when an
            // earlier step threw. Add throws on a repeated Key, so this second rebuild relies on
            // the list holding one link per Key.
            if (CriterionValue == null)
                CriterionValue = new double[7];
            m_dicLnkDisable = new Dictionary<uint, Link<ObjectBase, None, Update, None>>();
            foreach (Link<ObjectBase, None, Update, None> link in m_lstLnkDisable)
                m_dicLnkDisable.Add(link.Object.Key, link);
            // 0 is read as unset and replaced by the default of 10 steps.
            if (MotionStepForPositionAnalysis == 0)
                MotionStepForPositionAnalysis = 10;

            #region Eigenvalue
            // Data without eigenvalue parameters gets the same defaults as the constructor: System
            // analysis with a new inner parameter object.
            if (EigenvalueAnalysisParameter == null)
            {
                EigenvalueAnalysisParameter = new AnalysisParameterEigenvalue();
                EigenvalueAnalysisParameter.TypeForAnalysis = AnalysisParameterEigenvalue.AnalysisType.System;
                EigenvalueAnalysisParameter.EigenParameter = new EigenvalueAnalysisParameter();
            }
            // The owner is not stored with the data, so it is attached again on every load, not
            // only when defaults were just created.
            EigenvalueAnalysisParameter.EigenParameter.OwnerLinkContainer = this;
            #endregion

            #region Mesh Free
            // MeshFreeLinearStatic is turned into a Static analysis with linear analysis off and
            // nonlinear analysis without rigid-mode checking on. This reads
            // StaticAnalysisParameter, so that object must be present in the loaded data.
            if (SimulationType == SimulationConfiguration.Simulation.MeshFreeLinearStatic)
            {
                SimulationType = SimulationConfiguration.Simulation.Static;
                StaticAnalysisParameter.UseLinearAnalysis = false;
                StaticAnalysisParameter.UseNonLinearAnalysisWithoutRigidMode = true;
            }
            #endregion
        }

        public void PostDeserialize(SimulationConfiguration config)
        {
        }

        /// <summary>
        /// Configuration 대체
        /// </summary>
        //----------------------------------------------------------------------------------
        public void Replace(SimulationConfiguration configReplace)
        {
            // Copies this configuration's values into configReplace, one property at a time, onto
            // the parameter objects configReplace already holds, so both configurations need their
            // dynamic, static and time parameters set. Not copied: Name, the ICF settings,
            // ResultPath, the criterion settings, CheckedLevel, CriterionValue,
            // UseLocalRefinement, the solving type, the eigenvalue parameters, ExtraConfigs and
            // the entity lists.
            configReplace.DynamicAnalysisParameter.ConvergenceErrorTolerance = this.DynamicAnalysisParameter.ConvergenceErrorTolerance;
            configReplace.DynamicAnalysisParameter.NumericalDampingValue = this.DynamicAnalysisParameter.NumericalDampingValue;
            configReplace.DynamicAnalysisParameter.InitialStepSize = this.DynamicAnalysisParameter.InitialStepSize;
            configReplace.DynamicAnalysisParameter.MaximumStepSize = this.DynamicAnalysisParameter.MaximumStepSize;
            configReplace.DynamicAnalysisParameter.MinimumStepSize = this.DynamicAnalysisParameter.MinimumStepSize;
            configReplace.DynamicAnalysisParameter.StepFactorValue = this.DynamicAnalysisParameter.StepFactorValue;
            configReplace.DynamicAnalysisParameter.MaximumConvergence = this.DynamicAnalysisParameter.MaximumConvergence;

            // Each assignment goes through the wrapper setters, so the owners of configReplace's
            // parameter objects, if any, are notified on every line, even when a value is
            // unchanged.
            configReplace.StaticAnalysisParameter.ConvergenceErrorTolerance = this.StaticAnalysisParameter.ConvergenceErrorTolerance;
            configReplace.StaticAnalysisParameter.NumericalDampingValue = this.StaticAnalysisParameter.NumericalDampingValue;
            configReplace.StaticAnalysisParameter.InitialStepSize = this.StaticAnalysisParameter.InitialStepSize;
            configReplace.StaticAnalysisParameter.MaximumStepSize = this.StaticAnalysisParameter.MaximumStepSize;
            configReplace.StaticAnalysisParameter.MinimumStepSize = this.StaticAnalysisParameter.MinimumStepSize;
            configReplace.StaticAnalysisParameter.StepFactorValue = this.StaticAnalysisParameter.StepFactorValue;
            configReplace.StaticAnalysisParameter.MaximumConvergence = this.StaticAnalysisParameter.MaximumConvergence;
            configReplace.StaticAnalysisParameter.MaximumInterGlobalLoop = this.StaticAnalysisParameter.MaximumInterGlobalLoop;
            configReplace.StaticAnalysisParameter.TypeOfJacobianEval = this.StaticAnalysisParameter.TypeOfJacobianEval;
            configReplace.StaticAnalysisParameter.OutputFileFlag = this.StaticAnalysisParameter.OutputFileFlag;
            configReplace.StaticAnalysisParameter.UseLinearAnalysis = this.StaticAnalysisParameter.UseLinearAnalysis;
            configReplace.StaticAnalysisParameter.UseNonLinearAnalysisWithoutRigidMode = this.StaticAnalysisParameter.UseNonLinearAnalysisWithoutRigidMode;

            // Here the two time setters notify only when the value differs, while the two
            // tolerance setters always notify.
            configReplace.SimulationParameter.RelativeErrorValue = SimulationParameter.RelativeErrorValue;
            configReplace.SimulationParameter.RoundErrorOfRedundant = SimulationParameter.RoundErrorOfRedundant;
            configReplace.SimulationParameter.TimeOfDynamicSimulation = SimulationParameter.TimeOfDynamicSimulation;
            configReplace.SimulationParameter.TimeOfStaticSimulation = SimulationParameter.TimeOfStaticSimulation;

            configReplace.OutOfCore = this.OutOfCore;
            configReplace.JacobianType = this.JacobianType;
            configReplace.MemoryOptimizationType = this.MemoryOptimizationType;
            configReplace.NumOfCore = this.NumOfCore;
            configReplace.IsUseMotionStep = this.IsUseMotionStep;
            configReplace.MotionStepForPositionAnalysis = this.MotionStepForPositionAnalysis;
            configReplace.LinearSolverType = this.LinearSolverType;
            configReplace.JacobianEvalOption = this.JacobianEvalOption;
            configReplace.NodalCoordinateType = this.NodalCoordinateType;
            configReplace.DynamicSimulationStep = this.DynamicSimulationStep;
            configReplace.StaticSimulationStep = this.StaticSimulationStep;
            configReplace.IncludeStatic = this.IncludeStatic;
            configReplace.IncludeEigenvalue = this.IncludeEigenvalue;
            configReplace.AppendDateTime = this.AppendDateTime;
            configReplace.SimulationType = this.SimulationType;
            configReplace.ShowAdvancedOption = this.ShowAdvancedOption;
            configReplace.SolvingSpeedOption = this.SolvingSpeedOption;
            configReplace.AutoSolverProgressBar = this.AutoSolverProgressBar;
            configReplace.SynchronizeMaximumStepSize = this.SynchronizeMaximumStepSize;
            configReplace.LevelOfFlexibleBodyForSuperSolver = this.LevelOfFlexibleBodyForSuperSolver;
            configReplace.IsUsePLT = this.IsUsePLT;
            configReplace.SimulationStepPLT = this.SimulationStepPLT;
            configReplace.GINFFilePath = this.GINFFilePath;
            configReplace.GeometryPrecisionLevel = this.GeometryPrecisionLevel;
            configReplace.MeshDataForOutputType = this.MeshDataForOutputType;
            configReplace.UserTetraPath = this.UserTetraPath;
            configReplace.PostDeserialize(this);
        }

        /// <summary>
        /// Clone 객체 : Serialize/Deserialize
        /// </summary>
        //----------------------------------------------------------------------------------
        public virtual SimulationConfiguration Clone(string strName)
        {   // Serialize/Deserialize
            // Copies by writing this configuration to XML in memory and reading it back, so only
            // what XmlSerializer writes is carried over; the clone is then given the new name.
            XmlSerializer xSerializer = new XmlSerializer(typeof(SimulationConfiguration));
            MemoryStream stream = new MemoryStream();
            xSerializer.Serialize(stream, this);
            stream.Seek(0, SeekOrigin.Begin);

            xSerializer = new XmlSerializer(typeof(SimulationConfiguration));
            // XmlSerializer calls the parameterless constructor first, so the clone starts with
            // its own fresh lists and holder before the XML values are applied.
            SimulationConfiguration configClone = (SimulationConfiguration)xSerializer.Deserialize(stream);
            configClone.Name = strName;
            // The clone gets its own links to the same nodal-output entities.
            configClone.m_lstNodalOutput = m_lstNodalOutput.ConvertAll(link => new Link<ObjectBase, None, Update, None>(configClone, link.Object));

            return configClone;
        }

        /// <summary>
        /// 해당 속성에 엔터티를 설정에 추가
        /// </summary>
        public void AddToolkitSettingValue(string strKey, ObjectBase ob)
        {
        }

        /// <summary>
        /// 해당 속성에 엔터티를 설정에서 제거
        /// </summary>
        public void RemoveToolkitSettingValue(string strKey, ObjectBase ob)
        {
        }

        /// <summary>
        /// 해당 속성에 엔터티가 설정에 포함되어 있는지 여부 반환
        /// </summary>
        public bool ContainsToolkitSettingValue(string strKey, ObjectBase ob)
        {
            return false;
        }

        /// <summary>
        /// 해당 속성에 엔터티를 설정에서 교체
        /// </summary>
        public void ReplaceToolkitSettingValue(string strKey, ObjectBase obOld, ObjectBase obNew)
        {
        }

        /// <summary>
        /// 기초 인터페이스
        /// </summary>
        //----------------------------------------------------------------------------------
        public string Name
        { get; set; }
        /// <summary>
        /// Out of Core 여부(현재 사용되지 않음: 하드디스크를 사용하는 방식)
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool OutOfCore
        { get; set; }
        /// <summary>
        /// 판별식(Jac) 유형 설정 : Analytic/Finite difference
        /// </summary>
        //----------------------------------------------------------------------------------
        public SimulationConfiguration.Jacobian JacobianType
        { get; set; }
        /// <summary>
        /// 메모리 최적화 유형 : stiffness vector check 여부
        /// </summary>
        //----------------------------------------------------------------------------------
        public SimulationConfiguration.MemoryOptimization MemoryOptimizationType
        { get; set; }
        /// <summary>
        /// 선형 방정식 풀이 방식 : Sparse LDLt / Sparse LU / LU
        /// </summary>
        //----------------------------------------------------------------------------------
        public SimulationConfiguration.LinearSolver LinearSolverType
        { get; set; }
        /// <summary>
        /// MOV : 운동평형 궤적 계산. Incremental : 자승 오차 최소화 방식. 일단 사용되지 않음.
        /// </summary>
        //----------------------------------------------------------------------------------
        public SimulationConfiguration.NodalCoordinate NodalCoordinateType
        { get; set; }
        /// <summary>
        /// Linesr problem의 jacobian 계산 방식 : 매 스텝 / 1회만
        /// </summary>
        //----------------------------------------------------------------------------------
        public SimulationConfiguration.LinearProblem JacobianEvalOption
        { get; set; }
        /// <summary>
        /// 동역학 분석의 기록 저장 스텝 수
        /// </summary>
        //----------------------------------------------------------------------------------
        public UInt32 DynamicSimulationStep
        { get; set; }
        /// <summary>
        /// 정역학 분석의 기록 저장 스텝 수(사용되지 않음)
        /// </summary>
        //----------------------------------------------------------------------------------
        public UInt32 StaticSimulationStep
        { get; set; }
        /// <summary>
        /// 운동평형 궤적 계산에서 병렬처리 가능 코어(쓰레드) 갯수
        /// </summary>
        //----------------------------------------------------------------------------------
        public UInt32 NumOfCore
        { get; set; }
        /// <summary>
        /// Jacbian 계산을 운동평형 궤적 계산시 특정 스탭마다 하도록 설정하는 체크
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool IsUseMotionStep
        { get; set; }
        /// <summary>
        /// 운동평형 궤적 계산에서 IsUseMotionStep가 true일 때 설정값
        /// </summary>
        //----------------------------------------------------------------------------------
        public UInt32 MotionStepForPositionAnalysis
        { get; set; }
        /// <summary>
        /// 동역학 해석 전에 정역학 해석과 자유도 해석 실행 여부
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool IncludeStatic
        { get; set; }
        /// <summary>
        /// 동역학 해석 전에 비연성 해석 수행 여부
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool IncludeEigenvalue
        { get; set; }
        /// <summary>
        /// 이전 해석 파일의 저장 여부
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool AppendDateTime
        { get; set; }
        /// <summary>
        /// 정역학/동역학
        /// </summary>
        //----------------------------------------------------------------------------------
        public SimulationConfiguration.Simulation SimulationType
        { get; set; }
        /// <summary>
        /// 고급 옵션 표시 여부
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool ShowAdvancedOption
        { get; set; }
        /// <summary>
        /// 출력 파일의 패스(입력 geometry 파일 경로 기본)
        /// </summary>
        //----------------------------------------------------------------------------------
        public string ResultPath
        { get; set; }
        /// <summary>
        /// 보다 빠른 풀이가 되도록 지원하는 체크 옵션
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool SolvingSpeedOption
        { get; set; }
        /// <summary>
        /// 자동 솔버에서 진행바 표시 여부
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool AutoSolverProgressBar
        { get; set; }
        /// <summary>
        /// 초기 설정 가능 파라미터 값
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool SynchronizeMaximumStepSize
        { get; set; }
        /// <summary>
        /// import ICF 사용 여부
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool IsUseImportICF
        { get; set; }
        /// <summary>
        /// 초기 조건 불러오기/저장하기 (과거 상태 복원/재실행/저장 기능)
        /// </summary>
        //----------------------------------------------------------------------------------
        public string ImportICFPath
        { get; set; }
        /// <summary>
        /// export ICF 사용 여부
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool IsUseExportICF
        { get; set; }
        /// <summary>
        /// 초기 조건 파일 저장 경로
        /// </summary>
        //----------------------------------------------------------------------------------
        public string ExportICFPath
        { get; set; }
        /// <summary>
        /// 해석 속도 향상 옵션
        /// </summary>
        //----------------------------------------------------------------------------------
        public int LevelOfFlexibleBodyForSuperSolver
        { get; set; }
        /// <summary>
        /// PLT 사용 여부
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool IsUsePLT
        { get; set; }
        /// <summary>
        /// PLT 간격 스탭
        /// </summary>
        //----------------------------------------------------------------------------------
        public UInt32 SimulationStepPLT
        { get; set; }

        /// <summary>
        /// 동역학 분석시 솔버 해석 파라미터
        /// </summary>
        //----------------------------------------------------------------------------------
        public AnalysisParameterDynamic DynamicAnalysisParameter
        { get; set; }
        /// <summary>
        /// 정역학/자유도 분석시 솔버 해석 파라미터
        /// </summary>
        //----------------------------------------------------------------------------------
        public AnalysisParameterStatic StaticAnalysisParameter
        { get; set; }
        /// <summary>
        /// 비연성 분석시 솔버 해석 파라미터
        /// </summary>
        //----------------------------------------------------------------------------------
        public AnalysisParameterEigenvalue EigenvalueAnalysisParameter
        { get; set; }

        /// <summary>
        /// 해석 대상에서 제외하는 모델 엔터티
        /// </summary>
        //----------------------------------------------------------------------------------
        [XmlIgnore]
        private List<Link<ObjectBase, None, Update, None>> Disables { get { return m_lstLnkDisable; } }
        /// <summary>
        /// 노달 출력을 수행하는 모델 엔터티
        /// </summary>
        //----------------------------------------------------------------------------------
        [XmlIgnore]
        public List<Link<ObjectBase, None, Update, None>> NodalOutputs { get { return m_lstNodalOutput; } }

        /// <summary>
        /// 솔버 해석 시간 파라미터
        /// </summary>
        //----------------------------------------------------------------------------------
        public SimulationParameter SimulationParameter
        { get; set; }
        /// <summary>
        /// 부가 정보들
        /// </summary>
        //----------------------------------------------------------------------------------
        public SimulationConfigurationExtraCollection ExtraConfigs
        { get { return m_ExtraConfigs; } set { m_ExtraConfigs.Object = value; } }

        /// <summary>
        /// GINF 파일(최초 모델링 정보)의 절대 경로
        /// </summary>
        //----------------------------------------------------------------------------------
        public string GINFFilePath
        { get; set; }
        /// <summary>
        /// 모델링 정보 재생성에 대한 판단 기준을 나타냄
        /// </summary>
        //----------------------------------------------------------------------------------
        public int GeometryPrecisionLevel
        { get; set; }

        /// <summary>
        /// 관성력에 대한 판정. Stress/Strain. 현재 옵션 없음
        /// </summary>
        //----------------------------------------------------------------------------------
        public Criterion CriterionType
        { get; set; }
        /// <summary>
        /// 운영되지 않음
        /// </summary>
        //----------------------------------------------------------------------------------
        public CriterionSub CriterionSubType
        { get; set; }
        /// <summary>
        /// 노달 출력시 판정 기준
        /// </summary>
        //----------------------------------------------------------------------------------
        public MeshDataForOutput MeshDataForOutputType
        { get; set; }
        /// <summary>
        /// 사용자 테트라 경로
        /// </summary>
        //----------------------------------------------------------------------------------
        public string UserTetraPath
        { get; set; }
        /// <summary>
        /// PLT에서 output 조건
        /// </summary>
        //----------------------------------------------------------------------------------
        [XmlArray("CheckedLevel")]
        [XmlArrayItem("Checked")]
        public bool[] CheckedLevel { get; set; }
        /// <summary>
        /// PLT에서 CheckedLevel 값
        /// </summary>
        //----------------------------------------------------------------------------------
        [XmlArray("CriterionValue")]
        [XmlArrayItem("Value")]
        public double[] CriterionValue { get; set; }

        /// <summary>
        /// bent 부재의 로컬 업데이트 방식 여부
        /// </summary>
        //----------------------------------------------------------------------------------
        public bool UseLocalRefinement { get; set; }

        /// <summary>
        /// 해석 대상에서 제외하는 모델 엔터티
        /// </summary>
        //----------------------------------------------------------------------------------
        [XmlIgnore]
        public ObjectBase[] DisableEntities
        {
            get
            {
                // Copies each link's target into a new array in list order, giving callers a
                // snapshot that later changes to the list do not alter.
                var Len = m_lstLnkDisable.Count;
                var Arr = new ObjectBase[Len];
                for (int i = 0; i < Len; i++)
                {
                    Arr[i] = m_lstLnkDisable[i].Object;
                }
                return Arr;
            }
        }
        /// <summary>
        /// 노달 출력을 수행하는 모델 엔터티
        /// </summary>
        //----------------------------------------------------------------------------------
        [XmlIgnore]
        public ObjectBase[] NodalOutputEntities
        {
            get
            {
                // Same snapshot copy as DisableEntities, made from the nodal output links.
                var Len = m_lstNodalOutput.Count;
                var Arr = new ObjectBase[Len];
                for (int i = 0; i < Len; i++)
                {
                    Arr[i] = m_lstNodalOutput[i].Object;
                }
                return Arr;
            }
        }

        /// <summary>
        /// 해석 대상에서 제외하는 모델 엔터티
        /// </summary>
        #region Implement Tracking
        private bool RemoveDisableEntity(ObjectBase ob)
        {
            // Looks the link up by the entity's Key and removes it from both the list and the
            // index, keeping the two in step. An entity that is not excluded gives false and
            // changes nothing.
            if (m_dicLnkDisable.ContainsKey(ob.Key))
            {
                m_lstLnkDisable.Remove(m_dicLnkDisable[ob.Key]);
                m_dicLnkDisable.Remove(ob.Key);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Maps an entity Key to its exclusion link and is kept in step with m_lstLnkDisable. It is
        /// not stored, so OnDeserialization rebuilds it.
        /// </summary>
        [NonSerialized]
        private Dictionary<uint, Link<ObjectBase, None, Update, None>> m_dicLnkDisable; // not serializable
        private List<Link<ObjectBase, None, Update, None>> m_lstLnkDisable; // serialize/deserializable
        private List<Link<ObjectBase, None, Update, None>> m_lstNodalOutput; // serialize/deserializable
        private Child<SimulationConfigurationExtraCollection, Update> m_ExtraConfigs; // serialize/deserializable
        #endregion
        /// <summary>
        /// 노달 출력을 수행하는 모델 엔터티
        /// </summary>
        #region Implement Tracking
        private bool RemoveNodalOutputEntity(ObjectBase ob)
        {
            // Matches by reference, not by Key, and removes only the first match. Returning right
            // after Remove means the loop never moves on over the changed list.
            foreach (Link<ObjectBase, None, Update, None> link in m_lstNodalOutput)
            {
                if (link.Object == ob)
                {
                    m_lstNodalOutput.Remove(link);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region EntityEnableController Setting
        /// <summary>
        /// 해석 대상에서 제외하는 모델 엔터티
        /// </summary>
        public bool IsEnabled(ObjectBase ob)
        {
            // NOTE : Link 리스트에 존재하면 Disable이고 안하면 Enable이다.
            var isDisable = m_dicLnkDisable.ContainsKey(ob.Key);
            // An entity counts as enabled unless its Key is in the exclusion index, so anything
            // never disabled through SetEnable is enabled.
            return !isDisable;
        }
        /// <summary>
        /// Four cases. An excluded entity being enabled loses its link from both collections. An
        /// excluded entity being disabled returns at once, so no second link is added. An enabled
        /// entity being enabled is left alone. An enabled entity being disabled gets a new link
        /// owned by this configuration, added to the index and the list together.
        /// </summary>
        public void SetEnable(ObjectBase ob, bool bEnabled)
        {
            // NOTE : 이미 리스트에 있다면 지웠다가 다시 한다.
            if (m_dicLnkDisable.ContainsKey(ob.Key))
            {
                if (bEnabled)
                {
                    m_lstLnkDisable.Remove(m_dicLnkDisable[ob.Key]);
                    m_dicLnkDisable.Remove(ob.Key);
                }
                else
                {
                    return;
                }
            }

            if (bEnabled == false)
            {
                var link = new Link<ObjectBase, None, Update, None>(this, ob);
                if (m_dicLnkDisable.ContainsKey(ob.Key) == false)
                {
                    m_dicLnkDisable.Add(ob.Key, link);
                    m_lstLnkDisable.Add(link);
                }
            }
        }
        #endregion
    };
}
