/*
 * Named sub-entity for one simulation-button scenario: a sensor type and sign with a sensor value,
 * an action with its value, an optional function reference, an ICF file path, a motion kind and a
 * target object. The target is held in a Link to ObjectBase and written to XML under the element
 * name EnableTarget through _ScenarioTarget. Data carrying the target in the older _EnableTarget
 * form is moved into that same link, both by that setter and by OnDeserialization. GetTargetType
 * reads the target's type string, looking through a Reference to its Prototype.
 */
using System;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
    /// <summary>
    /// シミュレーションボタン用設定情報のクラス
    /// </summary>
    [Serializable]
    [Obsolete]
    public class SimulationScenario : SubEntity
    {
        /// <summary>
        /// センサー種類
        /// </summary>
        public enum Sensor
        {
            Time,
            Function,
        }

        /// <summary>
        /// 符号種類
        /// </summary>
        public enum Sign
        {
            Equal,
            Less,
            LessAndEqual,
            Greater,
            GreaterAndEqual,
        }

        /// <summary>
        /// 動作種類
        /// </summary>
        public enum Action
        {
            STOP,
            MAXSTEP,
            OUTSTEP,
            RESSTEP,
            ACTIVATE,
            DEACTIVATE,
            ICFEXPORT,
            ICFIMPORT,
        }

        public enum Motion
        {
            None,
            RMotion,
            TMotion,
        }

        /// <summary>
        /// 参照用ファンクション
        /// </summary>
        private Link<ObjectBase, Update, Destroy, None> m_lnkFunction;

        /// <summary>
        /// 有効にするインスタンス
        /// </summary>
        private Link<IEnableForSimulationScenario, Update, Destroy, None> m_lnkEnableTarget;

        /// <summary>
        /// 有効にするインスタンス
        /// </summary>
        private Link<ObjectBase, Update, Destroy, None> m_lnkScenarioTarget;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public SimulationScenario()
        {
            // m_lnkEnableTarget is not created here; it stays null unless deserialization fills
            // it, which is the case OnDeserialization checks.
            m_lnkFunction = new Link<ObjectBase, Update, Destroy, None>(this);
            m_lnkScenarioTarget = new Link<ObjectBase, Update, Destroy, None>(this);

            // The path starts empty rather than null, and the motion starts at None.
            this.ICFFilePath = string.Empty;
            this.TargetMotion = Motion.None;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="strName">名前</param>
        public SimulationScenario(string strName)
            :base(strName)
        {
            // Same setup as the default constructor; the two must stay in step, and only the name
            // is passed to the base.
            m_lnkFunction = new Link<ObjectBase, Update, Destroy, None>(this);
            m_lnkScenarioTarget = new Link<ObjectBase, Update, Destroy, None>(this);

            this.ICFFilePath = string.Empty;
            this.TargetMotion = Motion.None;
        }

        /// <summary>
        /// 初期化処理。
        /// </summary>
        /// <param name="factor">初期化に使用するUnitクラス。</param>
        public override void Initialize(Unit.ConvertFactor factor)
        {
            base.Initialize(factor);
        }

        /// <summary>
        /// IDeserializationCallbackインターフェイスで使用するメソッド
        /// </summary>
        /// <param name="sender">objectデシリアライズ時のイベント発行者</param>
        protected override void OnDeserialization(object sender)
        {
            try
            {
                base.OnDeserialization(sender);
                // When the deserialized object carries the old link, its target moves to a fresh
                // link owned by this object; a target that is not an ObjectBase becomes null.
                if (m_lnkEnableTarget != null)
                {
                    m_lnkScenarioTarget = new Link<ObjectBase, Update, Destroy, None>(this);
                    m_lnkScenarioTarget.Object = m_lnkEnableTarget.Object as ObjectBase;
                    // Clearing the old link makes this conversion run once, and leaves
                    // EnableTarget reading only from m_lnkScenarioTarget.
                    m_lnkEnableTarget = null;
                }
            }
            catch (Exception ex)
            {
                // Errors are traced and swallowed, so a failed conversion still leaves the object
                // loaded.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 更新関連のイベント
        /// </summary>
        /// <param name="objNotifier"></param>
        /// <param name="arg"></param>
        public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
        {
            // Each update request from a linked object is re-raised to this scenario's listeners,
            // even when nothing in the scenario changed.
            base.LinkRequestUpdate(objNotifier, arg);
            //EnableTargetエラーの更新用に文章変更無しで実行
            this.raise_OnUpdate(this, new LinkEventArgs(NotifyReason.DataChanged));
        }

        /// <summary>
        /// センサー種類
        /// </summary>
        public Sensor SensorType
        {
            get;
            set;            
        }

        /// <summary>
        /// 符号種類
        /// </summary>
        public Sign SignType
        {
            get;
            set;
        }

        /// <summary>
        /// 動作種類
        /// </summary>
        public Action ActionType
        {
            get;
            set;
        }

        /// <summary>
        /// 動作値
        /// </summary>
        public double ActionValue
        {
            get;
            set;
        }

        /// <summary>
        /// 参照用ファンクション
        /// </summary>
        [XmlElement(typeof(Linker<ObjectBase>))]
        public ObjectBase Function
        {
            get
            {
                // Returns null when no function is linked.
                return m_lnkFunction.Object;
            }
            set
            {
                m_lnkFunction.Object = value;
            }
        }

        /// <summary>
        /// センサー値
        /// </summary>
        public double Value
        {
            get;
            set;
        }

        /// <summary>
        /// ICFファイルパス
        /// </summary>
        public string ICFFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// 有効にするインスタンス
        /// </summary>
        [XmlIgnore]
        public ObjectBase EnableTarget
        {
            get
            {
                // Marked XmlIgnore; the XML form of this target goes through _ScenarioTarget
                // instead.
                return m_lnkScenarioTarget.Object;
            }
            set
            {
                m_lnkScenarioTarget.Object = value;
            }
        }

        /// <summary>
        /// シリアライズ用のEnableTargetのLink
        /// </summary>
        [Obsolete]
        public Linker<IEnableForSimulationScenario> _EnableTarget
        {
            get
            {
                // Returns the old link field, which is null after OnDeserialization, so the
                // current target is written through _ScenarioTarget.
                return m_lnkEnableTarget;
            }
            set
            {
                // Older data names the target here; it goes to the current link, as
                // OnDeserialization moves it.
                m_lnkScenarioTarget.Object = value.Object as ObjectBase;
            }
        }

        /// <summary>
        /// シリアライズ用のEnableTargetのLink
        /// </summary>
        [XmlElement("EnableTarget", typeof(Linker<ObjectBase>))]
        public Linker<ObjectBase> _ScenarioTarget
        {
            get
            {
                // The link itself is exposed so the serializer writes it under the element name
                // EnableTarget.
                return this.m_lnkScenarioTarget;
            }
            set
            {
                // Only the target object is copied into the existing link, so the link and its
                // owner are kept rather than replaced.
                m_lnkScenarioTarget.Object = value.Object;
            }
        }

        /// <summary>
        /// 選択したタイプを取得する
        /// ※TargetMotionと区別するために使用する
        /// </summary>
        /// <returns></returns>
        public string GetTargetType()
        {
            // Empty string is the result when there is no target or the target does not implement
            // IEnableForSimulationScenario.
            string strType = string.Empty;

            //EnableTargetがReferenceだったら、Prototypeを見る
            ObjectBase objParent = this.EnableTarget;

            Reference refTarget = this.EnableTarget as Reference;
            // For example, a Reference whose Prototype implements IEnableForSimulationScenario
            // reports the Prototype's TargetType, not the Reference's.
            if (refTarget != null)
            {
                objParent = refTarget.Prototype;
            }

            // A target that is neither a matching object nor a Reference to one leaves strType
            // empty.
            IEnableForSimulationScenario objTarget = objParent as IEnableForSimulationScenario;
            if (objTarget != null)
            {
                strType = objTarget.TargetType;
            }

            return strType;
        }

        /// <summary>
        /// 動き型プロパティ
        /// </summary>
        public Motion TargetMotion
        {
            get;
            set;
        }
    }
}
