/*
 * String-keyed dictionary of SimulationConfigurationExtraBase entries that stores each value
 * wrapped in a Child built with this collection as its owner, and hands callers the unwrapped
 * values through the IDictionary and ICollection members. It also reads and writes itself as XML:
 * WriteXml emits one ExtraConfig element per entry, with a name attribute and the value serialized
 * through AbstractXmlSerializer, and ReadXml walks those elements back into the same dictionary.
 * Every add path creates a new Child wrapper, and every read path unwraps it through Child.Object
 * or a conversion from Child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.Diagnostics;

namespace IXRANEX.Managed
{
    /// <summary>
    /// SimulationConfigurationExtraCollectionクラス
    /// </summary>
    [Serializable]
    [Obsolete]
    public class SimulationConfigurationExtraCollection : LinkContainer, IXmlSerializable, IDictionary<string, SimulationConfigurationExtraBase>
    {
        /// <summary>
        /// Entries keyed by name; each value is wrapped in a Child whose owner is this collection.
        /// </summary>
        private Dictionary<string, Child<SimulationConfigurationExtraBase, Update>> m_dicSimConfigExtra;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public SimulationConfigurationExtraCollection()
        {
            this.m_dicSimConfigExtra = new Dictionary<string, Child<SimulationConfigurationExtraBase, Update>>();
        }

        #region IXmlSerializable メンバ

        /// <summary>
        /// スキーマを取得する。
        /// </summary>
        /// <returns>null</returns>
        public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// ReadXml
        /// </summary>
        /// <param name="reader">XmlReader</param>
        public virtual void ReadXml(XmlReader reader)
        {
            // The subtree reader confines the walk to the current element, so the loop cannot run
            // past it into sibling content.
            XmlReader readerTotalTree = reader.ReadSubtree();
            try
            {
                // With no ExtraConfig descendant the dictionary is left as it was and only the
                // final Skip runs.
                if (readerTotalTree.ReadToDescendant("ExtraConfig"))
                {
                    while (true)
                    {
                        // The loop's only exit: once the reader sits on a node without a name
                        // attribute, such as the enclosing end tag after the last ExtraConfig,
                        // reading stops.
                        string strName = readerTotalTree.GetAttribute("name");
                        if (strName == null)
                        {
                            break;
                        }
                        XmlReader readerElementTree = null;
                        try
                        {
                            // A second subtree reader limits deserialization to this one
                            // ExtraConfig element, so the serializer cannot consume the next
                            // entry.
                            readerElementTree = readerTotalTree.ReadSubtree();
                            readerElementTree.ReadToDescendant("AbstractXmlSerializerOfSimulationConfigurationExtraBase");
                            // The serializer type matches the wrapper type WriteXml writes, so an
                            // entry written there reads back here.
                            XmlSerializer serializer = new XmlSerializer(typeof(AbstractXmlSerializer<SimulationConfigurationExtraBase>));
                            AbstractXmlSerializer<SimulationConfigurationExtraBase> axsBase = (AbstractXmlSerializer<SimulationConfigurationExtraBase>)serializer.Deserialize(readerElementTree);
                            // Add throws ArgumentException on a repeated name; entries read before
                            // it stay in the dictionary and the exception propagates.
                            this.m_dicSimConfigExtra.Add(strName, new Child<SimulationConfigurationExtraBase, Update>(this, axsBase.Data));
                        }
                        catch (Exception){ throw; }
                        finally { readerElementTree.Close(); }
                        // ReadEndElement consumes the ExtraConfig closing tag, and MoveToContent
                        // skips whitespace so the next pass starts on the next sibling element.
                        readerTotalTree.ReadEndElement();
                        readerTotalTree.MoveToContent();
                    }                
                }
            }
            catch (Exception e)
            {
                // The message and stack trace are logged before rethrowing; the finally still
                // closes the subtree reader.
                Utility.Log.Trace(e.Message);
                Trace.WriteLine(e.StackTrace);
                throw;
            }
            finally { readerTotalTree.Close(); }
            // Skip moves the caller's reader past this whole element, which
            // IXmlSerializable.ReadXml must do before returning.
            reader.Skip();
        }

        /// <summary>
        /// WriteXml
        /// </summary>
        /// <param name="writer">XmlWriter</param>
        public virtual void WriteXml(XmlWriter writer)
        {
            // One ExtraConfig element is written per entry, in dictionary enumeration order; an
            // empty collection writes nothing.
            foreach (KeyValuePair<string, Child<SimulationConfigurationExtraBase, Update>> kvp in m_dicSimConfigExtra)
            {
                writer.WriteStartElement("ExtraConfig");
                writer.WriteAttributeString("name", kvp.Key);
                // The stored Child is passed to the wrapper, relying on the same conversion the
                // indexer getter uses.
                AbstractXmlSerializer<SimulationConfigurationExtraBase> axsBase = new AbstractXmlSerializer<SimulationConfigurationExtraBase>(kvp.Value);
                // A serializer is built per entry from the wrapper's runtime type.
                XmlSerializer serializer = new XmlSerializer(axsBase.GetType());
                serializer.Serialize(writer, axsBase);
                writer.WriteEndElement();
            }
        }

        #endregion

        #region IDictionary<string,SimulationConfigurationExtraBase> メンバ

        /// <summary>
        /// SimulationConfigurationExtraBaseを取得・設定する。
        /// </summary>
        /// <param name="strKey">
        /// 追加拡張クラスを一意に識別するための文字列
        /// </param>
        public virtual SimulationConfigurationExtraBase this[string strKey]
        {
            get
            {
                // A missing key throws KeyNotFoundException; the stored Child is returned as the
                // value type through a conversion.
                return this.m_dicSimConfigExtra[strKey];
            }
            set
            {
                // Unlike Add, assignment inserts or replaces without a duplicate check, always
                // creating a new Child owned by this collection.
                this.m_dicSimConfigExtra[strKey] = new Child<SimulationConfigurationExtraBase, Update>(this, value);
            }
        }

        /// <summary>
        /// Keys
        /// </summary>
        public virtual ICollection<string> Keys
        {
            get
            {
                // The underlying dictionary's key collection is returned directly rather than
                // copied.
                return this.m_dicSimConfigExtra.Keys;
            }
        }

        /// <summary>
        /// コレクションの要素数取得。
        /// </summary>
        public virtual int Count
        {
            get
            {
                return this.m_dicSimConfigExtra.Count;
            }
        }

        /// <summary>
        /// コレクションの要素すべてを削除する。
        /// </summary>
        public virtual void Clear()
        {
            this.m_dicSimConfigExtra.Clear();
        }

        /// <summary>
        /// コレクションに要素を追加する。
        /// </summary>
        /// <param name="key">追加する要素に対するキー。</param>
        /// <param name="value">追加する要素の値。</param>
        public virtual void Add(string key, SimulationConfigurationExtraBase value)
        {
            // A key already present makes Dictionary.Add throw ArgumentException.
            m_dicSimConfigExtra.Add(key, new Child<SimulationConfigurationExtraBase, Update>(this, value));
        }

        /// <summary>
        /// 特定のキーが含まれているか調べる
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>キーが含まれているか</returns>
        public virtual bool ContainsKey(string key)
        {
            return m_dicSimConfigExtra.ContainsKey(key);
        }

        /// <summary>
        /// コレクションから指定したキーをもつ要素を削除する。
        /// </summary>
        /// <param name="key">削除する要素のキー。</param>
        /// <returns>要素が削除された時はtrue, それ以外はfalse。</returns>
        public virtual bool Remove(string key)
        {
            return m_dicSimConfigExtra.Remove(key);
        }

        /// <summary>
        /// 要素のキーと値の取得を試みる。
        /// </summary>
        /// <param name="key">値を取得する要素のキー。</param>
        /// <param name="value">取得した値。キーが見つからない場合は既定値。</param>
        /// <returns>取得できたとき true, それ以外は false。</returns>
        public virtual bool TryGetValue(string key, out SimulationConfigurationExtraBase value)
        {
            Child<SimulationConfigurationExtraBase, Update> childObj = null;
            bool bIsObtEle = this.m_dicSimConfigExtra.TryGetValue(key, out childObj);
            // A missing key yields null with false, so callers must check the return value before
            // using the value.
            if (bIsObtEle) { value = childObj.Object; }
            else { value = null; }
            return bIsObtEle;
        }

        /// <summary>
        /// Values
        /// </summary>
        public virtual ICollection<SimulationConfigurationExtraBase> Values
        {
            // A new list is built on every call, so changing it does not affect the collection.
            get { return this.m_dicSimConfigExtra.Values.Select(childObj => childObj.Object).ToList(); }
        }

        #endregion

        #region ICollection<KeyValuePair<string,SimulationConfigurationExtraBase>> メンバ

        void ICollection<KeyValuePair<string, SimulationConfigurationExtraBase>>.Add(KeyValuePair<string, SimulationConfigurationExtraBase> item)
        {
            // Routed through the public Add, so a duplicate key throws here as well.
            this.Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<string, SimulationConfigurationExtraBase>>.Contains(KeyValuePair<string, SimulationConfigurationExtraBase> item)
        {
            SimulationConfigurationExtraBase value;
            // The pair counts as present only if the key exists and object.Equals matches the
            // stored value.
            return this.TryGetValue(item.Key, out value) && object.Equals(value, item.Value);
        }

        void ICollection<KeyValuePair<string, SimulationConfigurationExtraBase>>.CopyTo(KeyValuePair<string, SimulationConfigurationExtraBase>[] array, int arrayIndex)
        {
            // Pairs are written from arrayIndex onward in enumeration order; an array that is too
            // short throws IndexOutOfRangeException after earlier pairs are already copied.
            foreach (KeyValuePair<string, SimulationConfigurationExtraBase> kvp in this)
            {
                array[arrayIndex++] = kvp;
            }
        }

        bool ICollection<KeyValuePair<string, SimulationConfigurationExtraBase>>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<KeyValuePair<string, SimulationConfigurationExtraBase>>.Remove(KeyValuePair<string, SimulationConfigurationExtraBase> item)
        {
            SimulationConfigurationExtraBase value;
            // Removes only when the stored value equals the given one; a matching key with a
            // different value leaves the entry in place.
            if (this.TryGetValue(item.Key, out value) && object.Equals(value, item.Value))
            {
                return this.Remove(item.Key);
            }
            return false;
        }

        #endregion

        #region IEnumerable<KeyValuePair<string,SimulationConfigurationExtraBase>> メンバ

        /// <summary>
        /// コレクションの要素を列挙する反復子を取得する。
        /// </summary>
        /// <returns>キーと値の組の反復子</returns>
        public virtual IEnumerator<KeyValuePair<string, SimulationConfigurationExtraBase>> GetEnumerator()
        {
            // Each pair is created fresh from the unwrapped Child; changing the dictionary during
            // enumeration makes the underlying Dictionary enumerator throw
            // InvalidOperationException.
            foreach (KeyValuePair<string, Child<SimulationConfigurationExtraBase, Update>> kvp in this.m_dicSimConfigExtra)
            {
                yield return new KeyValuePair<string, SimulationConfigurationExtraBase>(kvp.Key, kvp.Value.Object);
            }
        }

        #endregion

        #region IEnumerable メンバ

        /// <summary>
        /// GetEnumerator
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator forwards to the generic one, so both yield unwrapped
            // values.
            return this.GetEnumerator();
        }

        #endregion

    }
}
