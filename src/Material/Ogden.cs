/*
 * Models a hyperelastic material as a list of terms, each a Contents object holding Mu, Alpha and
 * D Variables, kept in a link collection owned by this object. Initialize seeds three default
 * terms when the list is empty. LinkRequestUpdate passes each notification to every term before
 * the base class. OnDeserialization moves data from two obsolete fields into the collection. The
 * template writer emits the base data and then one Content element per term, and the reader grows
 * or trims the list to the template's term count.
 */
using System;
using System.Collections.Generic;
using IXRANEX.Managed;
using System.Xml;

namespace IXRANEX.Managed.Material
{
	/// <summary>
	/// ø°¡¶μ« ºˆ«– ¬ˆ«ÆµÈ¿ª ∞°¡¯ ªÒ≈¬∫Øºˆ ¿Â¬¯.
	/// </summary>
	 
	[Serializable]
    public class Ogden : HyperElastic
	{
        /// <summary>
        /// Older storage forms that can come back from deserialization. OnDeserialization converts
        /// whichever of them is non-null into m_ContentCollection and then nulls it.
        /// </summary>
        [Obsolete]
        private Contents[] m_arContents = null;
        [Obsolete]
        private List<Child<Contents, ObjectBase.Update>> m_lstContent = null;
        [ReservableDestroy]
        private Collections.LinkListCollectionWithFixedAddition<Contents,Child<Contents,ObjectBase.Update>,List<Child<Contents,ObjectBase.Update>>> m_ContentCollection = null;

        #region Architecture : Contructor, linking, count property

        public Ogden()
		{
            m_ContentCollection = new Collections.LinkListCollectionWithFixedAddition<Contents, Child<Contents, ObjectBase.Update>, List<Child<Contents, ObjectBase.Update>>>(this, 1, 6);
		}
        /// <summary>
        /// ª˝º∫¿⁄.
        /// </summary>
        /// <param name="strName">¿Ãø°¡¶  ∏¡ˆ</param>
        public Ogden(string strName)
            : base(strName)
		{
            m_ContentCollection = new Collections.LinkListCollectionWithFixedAddition<Contents, Child<Contents, ObjectBase.Update>, List<Child<Contents, ObjectBase.Update>>>(this, 1, 6);
		}
        public int CountOfContents
        {
            get
            {
                // Reports zero terms when the collection is unset instead of failing.
                if (this.m_ContentCollection != null)
                    return this.m_ContentCollection.Count;
                return 0;
            }
        }
		#endregion	//	Architecture : Contructor, linking

        /// <summary>
        /// 1 ∫Òæ–Õ≤¿ª ¿ß«— √ ±‚»≠
        /// </summary>
        /// <param name="factor">¥‹¿ß</param>
        public override void Initialize(Unit.ConvertFactor factor)
        {
            base.Initialize(factor);
            // Seeds terms only when there are none, so terms read or set earlier survive. Each Mu
            // is scaled by the factor's "F/L^2" entry, so an entry of 2 gives "1260000", "2400"
            // and "-20000". With no factor, each Mu is "1.0". Alpha and D are fixed strings
            // written through each Variable's String.
            if (0 == this.CountOfContents)
            {
                Contents content1 = new Contents();
                content1.Mu.String = ((factor == null) ? "1.0" : (630000 * factor["F/L^2"]).ToString());
                content1.Alpha.String = "1.3";
                content1.D.String = "0.002";
                Contents content2 = new Contents();
                content2.Mu.String = ((factor == null) ? "1.0" : (1200 * factor["F/L^2"]).ToString());
                content2.Alpha.String = "5.0";
                content2.D.String = "0.002";
                Contents content3 = new Contents();
                content3.Mu.String = ((factor == null) ? "1.0" : (-10000 * factor["F/L^2"]).ToString());
                content3.Alpha.String = "-2.0";
                content3.D.String = "0.002";
                this.m_ContentCollection.Add(content1);
                this.m_ContentCollection.Add(content2);
                this.m_ContentCollection.Add(content3);
            }
        }
		#region implements of ILinkContainer

		/// <summary>
		/// ¿⁄Ω ¡¶æÓπ◊ Material ¿⁄Ω¿¿ª ¿˙¿Â«“ ª°∞≈.
		/// </summary>
		/// <param name="objNotifier"></param>
		/// <param name="arg"></param>
		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
            // Every term receives the same notification so it can replace a destroyed Variable it
            // holds. ArrayContent hands out an array copy, so the loop does not depend on later
            // changes to the collection.
            if (this.CountOfContents > 0)
            {
                foreach (Contents _content in this.ArrayContent)
                    _content.LinkRequestUpdate(objNotifier, arg);
            }
			base.LinkRequestUpdate(objNotifier, arg);
		}
		#endregion	//	implements of ILinkContainer

        protected override void OnDeserialization(object sender)
        {
 	        base.OnDeserialization(sender);
            // Migration runs in two steps, in this order. First, an obsolete array becomes the
            // obsolete list, with each term wrapped in a child owned by this object. Then any
            // list, whether just built or deserialized, becomes the collection. Nulling each old
            // field afterwards stops a later pass from rebuilding the collection from stale data.
            if (this.m_arContents != null)
            {
                this.m_lstContent = new List<Child<Contents, ObjectBase.Update>>();
                foreach (Contents _item in this.m_arContents)
                    this.m_lstContent.Add(new Child<Contents, ObjectBase.Update>(this, _item));
                this.m_arContents = null;
            }
            if (this.m_lstContent != null)
            {
                this.m_ContentCollection = new Collections.LinkListCollectionWithFixedAddition<Contents, Child<Contents, ObjectBase.Update>, List<Child<Contents, ObjectBase.Update>>>(this, this.m_lstContent, 1, 6);
                this.m_lstContent = null;
            }
        }

        #region implements of ITemplateObject
        /// <summary>
        /// Writes Ogden, then the base data, then a Contents element wrapping one Content element
        /// per term in collection order. ReadTemplateImpl expects this layout.
        /// </summary>
        protected override void WriteTemplateImpl(XmlWriter writer)
        {
            writer.WriteStartElement("Ogden");
            base.WriteTemplateImpl(writer);
            writer.WriteStartElement("Contents");
            foreach (Contents _content in this.ArrayContent)
            {
                _content.WriteTemplate(writer);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        protected override void ReadTemplateImpl(XmlReader reader)
        {
            reader.MoveToContent();
            XmlReader _reader = reader.ReadSubtree();
            try
            {
                _reader.ReadToDescendant("Ogden");

                _reader.ReadToDescendant("Hyper");
                base.ReadTemplateImpl(_reader);
                
                _reader.ReadToNextSibling("Contents");
                // _index counts the Content elements read, selects the term each one fills, and
                // ends as the template's term count. A model with three terms reading two Content
                // elements ends with _index 2, and GetRange(0, 2) keeps the first two terms. A
                // template with no Content at all leaves _index 0 and removes every term.
                int _index = 0;
                if (_reader.ReadToDescendant("Content"))
                {
                    do
                    {
                        // A template with more terms than this model has adds a term for each.
                        if (this.CountOfContents == _index)
                            this.m_ContentCollection.Add(new Contents());
                        this.ArrayContent[_index].ReadTemplate(_reader);
                        ++_index;
                    } while (_reader.ReadToNextSibling("Content"));
                }
                // Terms past the template's own are dropped, so the model has the template's terms.
                if (_index < this.CountOfContents)
                    this.ArrayContent = new List<Contents>(this.ArrayContent).GetRange(0, _index).ToArray();
            }
            finally
            {
                // After the subtree is closed, whitespace on the outer reader is skipped so the
                // caller continues at the next content node.
                _reader.Close();
                if (XmlNodeType.Whitespace == reader.NodeType)
                    reader.MoveToContent();
            }
        }
        #endregion	//	implements of ITemplateObject

        #region Definitions : Data

        public Contents this[int i]
        { get { return this.m_ContentCollection[i]; } set { this.m_ContentCollection[i] = value; } }
        public Contents[] ArrayContent
        {
            get
            {
                // Returns a fresh array on each call, so editing the array does not change the
                // model, though its elements are the live term objects. An empty collection yields
                // an empty array.
                if ((null != this.m_ContentCollection) && (this.m_ContentCollection.Count <= 0))
                    return new Contents[0];
                return new List<Contents>(this.m_ContentCollection).ToArray();
            }
            set
            {
                // Replaces every term: the collection is cleared and the items are added in the
                // given order.
                this.m_ContentCollection.Clear();
                foreach (Contents _item in value)
                    this.m_ContentCollection.Add(_item);
            }
        }
        [Serializable]
        public class Contents : LinkContainer
        {
            #region Definitions : Data
            private Child<Variable, LinkContainer.Update> m_mu = null;
            private Child<Variable, LinkContainer.Update> m_alpha = null;
            private Child<Variable, LinkContainer.Update> m_D = null;
            #endregion	//	Definitions : Data
            #region Architecture : Contructor, serialization(no need)

            /// <summary>
            /// The child slots are created before the initial "0.0" Variables are assigned, because
            /// each setter writes into its slot's Object.
            /// </summary>
            public Contents()
            {
                this.m_mu = new Child<Variable, LinkContainer.Update>(this);
                this.m_alpha = new Child<Variable, LinkContainer.Update>(this);
                this.m_D = new Child<Variable, LinkContainer.Update>(this);

                this.Mu = new Variable("0.0");

                this.Alpha = new Variable("0.0");

                this.D = new Variable("0.0");
            }
            #endregion	//	Architecture : Contructor, serialization(no need)

            #region	implements of template
            internal void WriteTemplate(XmlWriter writer)
            {
                // Writes Mu, Alpha and D in this order inside a Content element. ReadTemplate
                // reads them in the same order.
                writer.WriteStartElement("Content");
                ITemplateObjectImpl.WriteVariable("Mu", this.Mu, writer, false);
                ITemplateObjectImpl.WriteVariable("Alpha", this.Alpha, writer, false);
                ITemplateObjectImpl.WriteVariable("D", this.D, writer, false);
                writer.WriteEndElement();
            }
            internal void ReadTemplate(XmlReader reader)
            {
                reader.MoveToContent();
                // Reads through a subtree reader limited to this Content element, so the three
                // reads cannot run into a sibling term. Closing it leaves the outer reader ready
                // for the caller's ReadToNextSibling.
                XmlReader _reader = reader.ReadSubtree();
                try
                {
                    
                    ITemplateObjectImpl.ReadVariable("Mu", this.Mu, _reader, false);
                    ITemplateObjectImpl.ReadVariable("Alpha", this.Alpha, _reader, false);
                    ITemplateObjectImpl.ReadVariable("D", this.D, _reader, false);
                }
                finally
                {
                    _reader.Close();
                    if (XmlNodeType.Whitespace == reader.NodeType)
                        reader.MoveToContent();
                }
            }
            #endregion	//	implements of template
            #region Definitions : Data
            public Variable Mu { get { return this.m_mu; } set { this.m_mu.Object = value; } }
            public Variable Alpha { get { return this.m_alpha; } set { this.m_alpha.Object = value; } }
            public Variable D { get { return this.m_D; } set { this.m_D.Object = value; } }
            #endregion	//	Definitions : Data
            #region implements override of ILinkContainer
            public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
            {
                // A destroyed Variable held as Mu, Alpha or D is replaced by a new Variable
                // carrying its last Value, so the term keeps its numbers. Any other notification
                // leaves the term unchanged.
                DestroyEventArgs _arg = arg as DestroyEventArgs;
                //destroy
                if (_arg != null && DestroyType.Variable == _arg.Type)
                {
                    //mu¿« destroy
                    if (objNotifier == this.Mu)
                    {
                        Variable _var = this.Mu;
                        this.Mu = new Variable(_var.Value);
                    }
                    //alpha¿« destroy
                    else if (objNotifier == this.Alpha)
                    {
                        Variable _var = this.Alpha;
                        this.Alpha = new Variable(_var.Value);
                    }
                    else if (objNotifier == this.D)
                    {
                        Variable _var = this.D;
                        this.D = new Variable(_var.Value);
                    }
                }
            }
            #endregion	//	implements override of ILinkContainer
        }
        #endregion	//	Definitions : Data
    }
}
