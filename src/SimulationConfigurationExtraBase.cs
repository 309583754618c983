/*
 * Abstract base for extra entries on a simulation configuration. It carries a use flag whose
 * setter marks the container modified only when the value actually changes, and a virtual hook
 * that returns null unless a subclass overrides it.
 */
using System;
using System.Xml.Serialization;

namespace IXRANEX.Managed
{
    /// <summary>
    /// SimulationConfigurationExtraBaseクラス。
    /// 追加編集用拡張クラス
    /// </summary>
    [Serializable]
    public abstract class SimulationConfigurationExtraBase : LinkContainer
    {
        /// <summary>
        /// 編集フラグ
        /// </summary>
        private bool m_IsUse;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SimulationConfigurationExtraBase()
        {
        }

        /// <summary>
        /// 編集フラグ取得
        /// </summary>
        public bool IsUse
        {
            get { return m_IsUse; }
            set
            {
                // Assigning the current value again skips SetModified, so the container is not
                // marked modified.
                if (value != m_IsUse)
                {
                    SetModified();
                    m_IsUse = value;
                }
            }
        }

        /// <summary>
        /// 属性値取得
        /// </summary>
        /// <returns>属性値</returns>
        public virtual string GetExtraInformation()
        {
            // Subclasses that have nothing extra to report inherit this null.
            return null;
        }
    }
}
