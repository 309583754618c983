/*
 * Tests property sets kept in their own property documents, where MyDoc holds a MyProp and is
 * saved as .myprop, and property sets embedded in an entity, where a Part holds an InlineProp. The
 * static constructor registers openers for .myprop and .model so that Document.Open can pick a
 * loader by extension. Each test writes under its own root folder, removed in Dispose. The tests
 * cover XML round trips, matching children by key on load, undo and redo, the unit kept in a file,
 * entities linked to a file property through XML, saved models and templates, and paths stored
 * relative to another folder.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using IXRANEX.Managed.Utility;
using Xunit;

namespace IXRANEX.Managed.Tests
{
	/// <summary>
	/// A property set kept in a property file; its own design variable T1 comes from Initialize.
	/// </summary>
	[Serializable]
	public class MyProp : Property, IFileProperty
	{
		/// <summary>
		/// Holds the design variable T1. Initialize creates it only while it is empty, so repeated
		/// calls keep the same object.
		/// </summary>
		private readonly Child<DesignVariable, Update> m_dv;

		public MyProp()
		{
			m_dv = new Child<DesignVariable, Update>(this);
		}

		public string Note { get; set; }

		/// <summary>
		/// The factor is ignored: the only default here is the T1 design variable.
		/// </summary>
		public override void Initialize(Unit.ConvertFactor factor)
		{
			if (null == m_dv.Object)
				m_dv.Object = new DesignVariable("T1");
		}

		public string GetRelativePath(string strRefDir)
		{
			// The trailing "/" makes Uri treat strRefDir as a folder. Without it, the path would
			// be made relative to that folder's parent. Unescaping turns "%20" and similar back
			// into plain characters. Example: with strRefDir at root/t and the file at
			// root/p/a.myprop, the result is "../p/a.myprop".
			return Uri.UnescapeDataString(new Uri(strRefDir + "/").MakeRelativeUri(new Uri(AbsolutePath)).ToString());
		}

		public string AbsolutePath
		{
			// An empty string, not null, when the property is not held by a property document.
			get { return null == PropertyDocument ? string.Empty : PropertyDocument.FilePath; }
		}

		public Unit Unit
		{
			// Needs a property document as owner: unlike AbsolutePath, there is no null check
			// here.
			get { return PropertyDocument.GetCopyOfUnit(); }
		}

		public PropertyDocumentBase PropertyDocument
		{
			// Null when the owning document is not a PropertyDocumentBase.
			get { return Document as PropertyDocumentBase; }
		}
	}

	public class MyDoc : PropertyDocument<MyProp>
	{
		public static MyDoc Make()
		{
			// The tests build every property document through Make so that TriggerPostMakeDocument
			// has run before the document is used.
			MyDoc doc = new MyDoc();
			doc.TriggerPostMakeDocument(new PropertyDocCreateInfo());
			return doc;
		}
	}

	[Serializable]
	public class Body : Entity<MyProp>
	{
		public Body()
		{
		}

		public Body(string strName)
			: base(strName)
		{
		}

		/// <summary>
		/// Both methods only make the base's template reading and writing reachable from the tests.
		/// </summary>
		public void WriteTemplate(XmlWriter writer)
		{
			WriteTemplateImpl(writer);
		}

		public void ReadTemplate(XmlReader reader)
		{
			ReadTemplateImpl(reader);
		}
	}

	[Serializable]
	public class InlineProp : Property
	{
		public string Note { get; set; }
	}

	[Serializable]
	public class Part : Entity<InlineProp>
	{
		public Part(string strName)
			: base(strName)
		{
		}
	}

	public class PropertyTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own GUID-named root.
		/// </summary>
		private readonly string m_strRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PropertyTests-" + Guid.NewGuid().ToString("N"));

		static PropertyTests()
		{
			// A .myprop file is opened by making a MyDoc and loading the path into it. A .model
			// file goes to Document.ReadBinary.
			Document.RegisterFileType(".myprop", p => { MyDoc doc = MyDoc.Make(); doc.Load(p); return doc; });
			Document.RegisterFileType(".model", Document.ReadBinary);
		}

		public void Dispose()
		{
			if (Directory.Exists(m_strRoot))
				Directory.Delete(m_strRoot, true);
		}

		private string NewDir(string strSub)
		{
			string strDir = System.IO.Path.Combine(m_strRoot, strSub);
			Directory.CreateDirectory(strDir);
			return strDir;
		}

		private static MyDoc SavedPropertyDocument(string strDir, string strNote)
		{
			// The document is reopened through Document.Open after saving, so that what the test
			// gets back is the instance opened from the file.
			MyDoc doc = MyDoc.Make();
			doc.Property.Note = strNote;
			doc.Save(System.IO.Path.Combine(strDir, "a.myprop"));
			return (MyDoc)Document.Open(System.IO.Path.Combine(strDir, "a.myprop"), false);
		}

		[Fact]
		public void PropertyDocumentHoldsDesignVariablesAndRoundTripsAsXml()
		{
			MyDoc d = MyDoc.Make();
			DesignVariable dv = new DesignVariable("DV1");
			d.Add(dv);
			Assert.Same(dv, d.FindLocal("DV1"));
			Assert.Same(dv, Assert.Single(d.OwnedList).Object);

			d.Property.Note = "saved";
			StringWriter w = new StringWriter();
			d.Save(w);
			string strText = w.ToString();
			Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", strText);
			Assert.Equal("MyProp", XDocument.Parse(strText).Root.Name.LocalName);
			// The key node name must not appear in the saved text.
			Assert.DoesNotContain(Serialization.KeyNodeName, strText);

			MyProp prop = d.Property;
			ulong nKey = prop.Key.ToUInt64();
			prop.Note = "edited";
			// Loading into the same document keeps the same MyProp object and key and restores the
			// saved Note, overwriting "edited".
			d.Load(new StringReader(strText));
			Assert.Same(prop, d.Property);
			Assert.Equal(nKey, d.Property.Key.ToUInt64());
			Assert.Equal("saved", d.Property.Note);
			Assert.Same(dv, d.FindLocal("DV1"));
			// Saving and loading again loads no new serializer assembly.
			int nAssemblies = AppDomain.CurrentDomain.GetAssemblies().Length;
			// Counting assemblies before and after a second save and load shows that the
			// serializer made for the first one is reused.
			d.Save(new StringWriter());
			d.Load(new StringReader(strText));
			Assert.Equal(nAssemblies, AppDomain.CurrentDomain.GetAssemblies().Length);

			Document3D a = new Document3D();
			d.AddReferenceDocument(a);
			// Adding the same reference twice and removing it once frees the document, so a
			// duplicate reference is not counted twice.
			d.AddReferenceDocument(a);
			Assert.False(d.CanClose);
			d.RemoveReferenceDocument(a);
			Assert.True(d.CanClose);

			// Only design variables can be added. A plain Variable throws InvalidCastException.
			Assert.Throws<InvalidCastException>(() => d.Add(new Variable(1.0)));
		}

		[Fact]
		public void TextOfAnotherPropertyTypeIsNotReadIn()
		{
			MyDoc d = MyDoc.Make();
			d.Property.Note = "kept";
			// Text whose root names another property type throws and leaves the current Note as it
			// was.
			Assert.Throws<InvalidOperationException>(() => d.Load(new StringReader("<OtherProp><Property><Note>x</Note></Property></OtherProp>")));
			Assert.Equal("kept", d.Property.Note);
		}

		[Fact]
		public void UndoOfAnEntityKeepsItsEmbeddedProperty()
		{
			Document3D doc = new Document3D();
			Part part = new Part("A");
			InlineProp prop = part.Property;
			doc.Add(part);
			part.Name = "B";
			// Undoing the rename restores the name without replacing the embedded property or
			// detaching it from the document.
			doc.HistoryManager.Undo();
			Assert.Equal("A", part.Name);
			Assert.Same(prop, part.Property);
			Assert.Same(doc, prop.Document);
		}

		[Fact]
		public void PropertyFileKeepsItsUnit()
		{
			string strDir = NewDir("u");
			MyDoc mm = MyDoc.Make();
			((IUnitChange)mm).ChangeUnit(new Unit("N", "mm", "t", "s", "K"));
			// After the change to millimetres, the saved file carries its unit: reloading gives a
			// length factor of 1000, and loading an SI file brings it back to 1.
			mm.Save(System.IO.Path.Combine(strDir, "mm.myprop"));
			MyDoc fresh = MyDoc.Make();
			fresh.Load(System.IO.Path.Combine(strDir, "mm.myprop"));
			Assert.Equal(1000.0, fresh.InitialConvertFactor["L"]);
			MyDoc.Make().Save(System.IO.Path.Combine(strDir, "si.myprop"));
			mm.Load(System.IO.Path.Combine(strDir, "si.myprop"));
			Assert.Equal(1.0, mm.InitialConvertFactor["L"]);
		}

		[Fact]
		public void PropertyDocumentUndoesAddsAndReferences()
		{
			MyDoc d = MyDoc.Make();
			d.Add(new DesignVariable("DV1"));
			d.AddReferenceDocument(new Document3D());
			// Undo goes last action first: the reference is dropped before the design variable is
			// removed.
			d.HistoryManager.Undo();
			Assert.True(d.CanClose);
			d.HistoryManager.Undo();
			Assert.Null(d.FindLocal("DV1"));
		}

		[Fact]
		public void EntityLinksAFilePropertyThroughXmlAndASavedModel()
		{
			Body b = new Body("Body1");
			Assert.IsType<DesignVariable>(b.FindLocal("T1"));

			string strDir = NewDir("p");
			MyDoc pd = SavedPropertyDocument(strDir, "file");
			// Opening by name within a folder returns the document already open from that path.
			Assert.Same(pd, Document.Open("a.myprop", strDir));
			b.Property = pd.Property;

			XmlSerializer ser = new XmlSerializer(typeof(Body));
			StringWriter w = new StringWriter();
			ser.Serialize(w, b);
			// A file property is written as an element with is_file and the absolute path, and
			// reading it back gives the same MyProp instance, not a copy.
			Assert.Contains("<Property is_file=\"True\" path=\"" + pd.FilePath + "\" />", w.ToString());
			Assert.Same(pd.Property, ((Body)ser.Deserialize(new StringReader(w.ToString()))).Property);

			Document3D doc = new Document3D();
			doc.Add(b);
			// The property document cannot close while an entity in a document uses its property.
			// It stays pinned until both b and the reloaded b2 are destroyed.
			Assert.False(pd.CanClose);
			doc.Save(System.IO.Path.Combine(strDir, "m.model"));
			Document3D doc2 = (Document3D)Document.Open(System.IO.Path.Combine(strDir, "m.model"), false);
			Assert.NotSame(doc, doc2);
			Body b2 = (Body)doc2.FindLocal("Body1");
			Assert.Same(pd.Property, b2.Property);
			Assert.Same(doc2, b2.Document);
			Assert.False(pd.CanClose);
			b.DestroyObject();
			Assert.False(pd.CanClose);
			b2.DestroyObject();
			Assert.True(pd.CanClose);
		}

		[Fact]
		public void EntityInTheModelTakesItsPropertyFileAndUndoesIt()
		{
			Document3D doc = new Document3D();
			Body b = new Body("F1");
			MyProp own = b.Property;
			doc.Add(b);
			string strDir = NewDir("f");
			MyDoc pd = SavedPropertyDocument(strDir, "file");
			// Taking the property records nothing by itself: the caller records the entity first, as the operations do.
			b.SetModified(ModifiedResult.ModifiedType.CHANGE, doc);
			b.Property = pd.Property;
			Assert.False(pd.CanClose);
			doc.HistoryManager.Undo();
			// Undo restores the entity's own property and releases the property document; redo
			// takes it again.
			Assert.Same(own, b.Property);
			Assert.True(pd.CanClose);
			doc.HistoryManager.Redo();
			Assert.Same(pd.Property, b.Property);
			Assert.False(pd.CanClose);

			doc.Save(System.IO.Path.Combine(strDir, "f.model"));
			Document3D doc2 = (Document3D)Document.Open(System.IO.Path.Combine(strDir, "f.model"), false);
			Assert.Same(pd.Property, ((Body)doc2.FindLocal("F1")).Property);
		}

		[Fact]
		public void LoadMatchesChildrenByKey()
		{
			MyDoc d = MyDoc.Make();
			DesignVariable dv1 = new DesignVariable("DV1");
			d.Add(dv1);
			StringWriter w = new StringWriter();
			d.Save(w);
			DesignVariable dv2 = new DesignVariable("DV2");
			d.Add(dv2);
			// Load matches children by key: dv1 stays the same object, and dv2, missing from the
			// text, is removed and marked DELETE.
			d.Load(new StringReader(w.ToString()));
			Assert.Same(dv1, d.FindLocal("DV1"));
			Assert.Null(d.FindLocal("DV2"));
			Assert.Equal(ObjectStateType.DELETE, dv2.ObjectState);
			Assert.Same(dv1, Assert.Single(d.OwnedList).Object);

			MyDoc fresh = MyDoc.Make();
			fresh.Load(new StringReader(w.ToString()));
			// A new document has no children to match, so loading creates a new DV1.
			Assert.NotSame(dv1, fresh.FindLocal("DV1"));
			Assert.Single(fresh.OwnedList);
		}

		[Fact]
		public void ModelsKeepFilePropertiesRelativeAndEmbeddedOnesInline()
		{
			string strDir = NewDir("p");
			MyDoc pd = SavedPropertyDocument(strDir, "first");
			Document3D doc = new Document3D();
			Body b = new Body("Body1");
			b.Property = pd.Property;
			doc.Add(b);
			Part part = new Part("Part1");
			part.Property.Note = "inline";
			doc.Add(part);
			doc.Save(System.IO.Path.Combine(strDir, "m.model"));

			string strCopy = NewDir("q");
			File.Copy(System.IO.Path.Combine(strDir, "m.model"), System.IO.Path.Combine(strCopy, "m.model"));
			// The copied folder has no a.myprop yet, so TryOpen gives null instead of throwing. An
			// extension with no registered opener throws NotSupportedException.
			Assert.Null(Document.TryOpen("m.model", strCopy, false));
			Assert.Throws<NotSupportedException>(() => Document.Open("m.unknown", strCopy));
			SavedPropertyDocument(strCopy, "copy");

			Document3D doc2 = (Document3D)Document.Open("m.model", strCopy);
			// The property path is resolved against the model's own folder, so the copy's "copy"
			// file is used rather than the still-open "first" one.
			Assert.Equal("copy", ((Body)doc2.FindLocal("Body1")).Property.Note);
			Part part2 = (Part)doc2.FindLocal("Part1");
			// An embedded property is rebuilt as a new object, with the reloaded Part as its
			// owner.
			Assert.NotSame(part.Property, part2.Property);
			Assert.Equal("inline", part2.Property.Note);
			Assert.Same(part2, part2.Property.Owner);
		}

		[Fact]
		public void FilePropertyXmlAndTemplatesFindTheFile()
		{
			string strDir = NewDir("p");
			MyDoc pd = SavedPropertyDocument(strDir, "x");
			XmlReader r = XmlReader.Create(new StringReader("<E><Property is_file=\"True\" path=\"" + pd.FilePath + "\" /><Next /></E>"));
			r.ReadStartElement("E");
			PropertyXmlSerializer ser = new PropertyXmlSerializer();
			ser.ReadXml(r);
			Assert.Same(pd.Property, ser.Data);
			// ReadXml consumes the whole Property element and leaves the reader on the next
			// sibling.
			Assert.Equal("Next", r.Name);

			string strBase = m_strRoot;
			string strModelDir = System.IO.Path.Combine(strBase, "m", "deep");
			Directory.CreateDirectory(strModelDir);
			new Document3D().Save(System.IO.Path.Combine(strModelDir, "m.model"));
			Document3D doc = (Document3D)Document.Open(System.IO.Path.Combine(strModelDir, "m.model"), false);
			doc.TemplatePath = System.IO.Path.Combine(strBase, "t", "t.tpl");
			Body b = new Body("Body1");
			b.Property = pd.Property;
			doc.Add(b);
			StringWriter w = new StringWriter();
			using (XmlWriter xw = XmlWriter.Create(w))
			{
				xw.WriteStartElement("Body");
				b.WriteTemplate(xw);
				xw.WriteEndElement();
			}
			// The path is relative to the template's folder root/t, not to the model folder
			// root/m/deep, which would have given "../../p/a.myprop".
			Assert.Contains("<PropertyFile>../p/a.myprop</PropertyFile>", w.ToString());

			MyDoc pdOther = SavedPropertyDocument(NewDir("o"), "other");
			Body b2 = new Body("Body2");
			b2.Property = pdOther.Property;
			doc.Add(b2);
			Assert.False(pdOther.CanClose);
			b2.ReadTemplate(XmlReader.Create(new StringReader(w.ToString())));
			Assert.Same(pd.Property, b2.Property);
			// Reading the template switches b2 to the file named in it and releases pdOther.
			Assert.True(pdOther.CanClose);
		}
	}
}
