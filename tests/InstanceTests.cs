/*
 * Places a saved model into another document through an InstanceContainer and checks what
 * references to its objects report: the model file found beside the placing document, layers,
 * transforms, conversion from metres to millimetres, placement, nesting two levels deep, saving
 * and reading the assembly back, interface binding, and interface tables that lose rows when
 * either side is destroyed. Each fact writes into its own temporary folder, removed by Dispose.
 * PlaceModel saves the model, registers the .dfm reader and calls Place, which sets
 * ObjectBase.CurrentDocument while the part is built and clears it in finally, so a failing build
 * does not leave it set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace IXRANEX.Managed.Tests
{
	public class InstanceTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance per fact, so each fact gets its own folder through a fresh
		/// GUID.
		/// </summary>
		private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "InstanceTests-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			if (Directory.Exists(m_strDir))
				Directory.Delete(m_strDir, true);
		}

		/// <summary>
		/// A document known by its path, as if opened from it.
		/// </summary>
		[Serializable]
		private class DocumentAt : Document3D
		{
			/// <summary>
			/// The path lets a part resolve a bare model name such as m.dfm against this document's
			/// folder.
			/// </summary>
			public DocumentAt(Unit unit, string strPath)
				: base(unit)
			{
				FilePath = strPath;
			}
		}

		/// <summary>
		/// A caller's container: each table makes the outside object take the model's object.
		/// </summary>
		[Serializable]
		private class Part : InstanceContainer
		{
			public Part(string strName, string strPath, TransformBase transf)
				: base(strName, strPath, transf)
			{
			}

			/// <summary>
			/// Binds only a Reference on the From side to an IInterface on the To side: the To
			/// object takes the reference's Prototype with an identity matrix; any other pairing
			/// returns false.
			/// </summary>
			protected override bool BindInterface(ObjectBase obFrom, ObjectBase obTo)
			{
				Reference refer = obFrom as Reference;
				IInterface itf = obTo as IInterface;
				if (null == refer || null == itf)
					return false;
				itf.BindInterface(new TMatrix(), null, (IInterface)refer.Prototype);
				return true;
			}
		}

		private static TMatrix Move(double x, double y, double z)
		{
			return new TMatrix(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, x, y, z });
		}

		private static Unit Millimetre()
		{
			return new Unit("N", "mm", "t", "s", "K");
		}

		private static DesignPoint Point(Document doc, string strName, double x)
		{
			DesignPoint p = new DesignPoint(strName);
			p.Point = new PointExpression(x, 0, 0);
			doc.Add(p);
			return p;
		}

		private static DesignVariable Variable(Document doc, string strName, string strValue)
		{
			DesignVariable dv = new DesignVariable(strName);
			dv.Variable.String = strValue;
			doc.Add(dv);
			return dv;
		}

		/// <summary>
		/// Puts the model of strPath into doc the way the host does: doc is current while the
		/// part is made.
		/// </summary>
		private static Part Place(Document doc, string strName, string strPath, TMatrix placement)
		{
			ObjectBase.CurrentDocument = doc;
			try
			{
				Part part = new Part(strName, strPath, new TransformMatrix(placement));
				doc.Add(part);
				return part;
			}
			finally
			{
				ObjectBase.CurrentDocument = null;
			}
		}

		/// <summary>
		/// Saves m.dfm (metres, P1 at (1,0,0), DV1 = 2.5) and places it as C1 in an mm document of
		/// the same folder; model is the document the part opened.
		/// </summary>
		private Part PlaceModel(TMatrix placement, out Document3D model, out DocumentAt asm)
		{
			Directory.CreateDirectory(m_strDir);
			Document3D saved = new Document3D();
			Point(saved, "P1", 1);
			Variable(saved, "DV1", "2.5");
			// The model is saved in the default metre unit before the reader is registered and the
			// part opens it by its bare file name.
			saved.Save(Path.Combine(m_strDir, "m.dfm"));
			Document.RegisterFileType(".dfm", Document.ReadBinary);
			asm = new DocumentAt(Millimetre(), Path.Combine(m_strDir, "asm.dfm"));
			Part part = Place(asm, "C1", "m.dfm", placement);
			// The document the part actually opened, reached through its assembly, not the saved
			// object.
			model = (Document3D)part.Instance.Assembly.OriginalDocument;
			return part;
		}

		[Fact]
		public void PartEmbedsAModelFoundBesideItsDocument()
		{
			Document3D model;
			DocumentAt asm;
			Part part = PlaceModel(new TMatrix(), out model, out asm);
			Assert.Same(part.Instance, part.Find("*Instance"));
			// The first reference is the object found at the path .C1.P1.
			Assert.Same(part.Instance.References[0], asm.Find(".C1.P1"));
			// m.dfm was resolved in asm.dfm's folder.
			Assert.Equal(Path.Combine(Path.GetDirectoryName(asm.FilePath), "m.dfm"), model.FilePath);
			LinkedList<Document> owned = new LinkedList<Document>();
			((IDocumentOwner)part).GetOwnedDocuments(owned);
			Assert.Same(model, Assert.Single(owned));
			// A model name with no file beside the document throws FileNotFoundException.
			Assert.Throws<FileNotFoundException>(() => Place(asm, "C9", "none.dfm", new TMatrix()));

			Reference[] refs = part.Instance.References;
			((IVisible)refs[0]).Layer = asm.LayerManager.HiddenLayer;
			Assert.Same(asm.LayerManager.HiddenLayer, part.Layer);
			((IVisible)refs[1]).Layer = asm.LayerManager.ActiveLayer;
			Assert.Same(asm.LayerManager.ActiveLayer, part.Layer);

			((ITransformable)part).Transform(Move(10, 0, 0));
			// Transforming the part changes its instance's matrix.
			Assert.True(part.Instance.Transformation.TransformationMatrix == Move(10, 0, 0));
		}

		[Fact]
		public void ReferencesReadTheModelInThisDocumentsUnitAndPlacement()
		{
			Document3D model;
			DocumentAt asm;
			Part part = PlaceModel(Move(10, 0, 0), out model, out asm);
			ReferenceDesignPoint rp = (ReferenceDesignPoint)part.Find("P1");
			// P1 at 1 m reads 1000 mm, moved by 10: (1010, 0, 0); with the rotation (1000, 0, 0)
			// turns to (0, 1000, 0) and then moves to (10, 1000, 0).
			Assert.True(rp.Position == new Vector(1010, 0, 0));
			part.Instance.Transformation = new TransformMatrix(new TMatrix(new double[] { 0, 1, 0, -1, 0, 0, 0, 0, 1, 10, 0, 0 }));
			Assert.True(rp.Position == new Vector(10, 1000, 0));
			// The variable's value 2.5 comes across unchanged.
			Assert.Equal(2.5, ((IVariable)part.Find("DV1")).Value);

			// A reference outside any instance reads its target's orientation as it is.
			DesignFrame f = new DesignFrame("F1");
			f.Transformation = new TransformMatrix(new TMatrix(new double[] { 0, 1, 0, -1, 0, 0, 0, 0, 1, 0, 0, 0 }));
			Assert.Equal(f.Orientation, new ReferenceDesignFrame(f).Orientation);
		}

		[Fact]
		public void NestedReferencesComposePlacementsAndReadTheRootOriginal()
		{
			Document3D model;
			DocumentAt sub;
			PlaceModel(Move(10, 0, 0), out model, out sub);
			DocumentAt top = new DocumentAt(Millimetre(), Path.Combine(Path.GetDirectoryName(sub.FilePath), "top.dfm"));
			// P1 reads (1010, 0, 0) in sub, and the outer 90° rotation turns it to (0, 1010, 0) in
			// top.
			Part outer = Place(top, "C2", sub.FilePath, new TMatrix(new double[] { 0, 1, 0, -1, 0, 0, 0, 0, 1, 0, 0, 0 }));

			Reference[] refs = outer.Instance.References;
			// Three references: C1 itself, P1 through C1, and DV1; the P1 reference points at
			// sub's reference object but its Prototype is the root model's P1, while its owner
			// instance and document are the outer ones.
			Assert.Equal(3, refs.Length);
			Assert.Same(sub.FindLocal("C1"), refs[0].Object);
			Assert.Same(sub.Find(".C1.P1"), refs[1].Object);
			Assert.Same(model.FindLocal("P1"), refs[1].Prototype);
			Assert.Same(outer.Instance, refs[1].OwnerInstance);
			Assert.Same(top, refs[1].Document);
			Assert.Equal(".P1", refs[1].FullName);
			Assert.True(((IPoint)refs[1]).Position == new Vector(0, 1010, 0));
			((DesignVariable)model.FindLocal("DV1")).Variable.String = "4";
			Assert.Equal(4.0, ((IVariable)refs[2]).Value);
		}

		[Fact]
		public void NestedReferencesAreFoundByThePathOfTheirContainers()
		{
			Document3D model;
			DocumentAt sub;
			PlaceModel(new TMatrix(), out model, out sub);
			DocumentAt top = new DocumentAt(Millimetre(), Path.Combine(Path.GetDirectoryName(sub.FilePath), "top.dfm"));
			Place(top, "C2", sub.FilePath, new TMatrix());
			// A nested reference is found by the chain of container names down to it.
			Reference found = Assert.IsAssignableFrom<Reference>(top.Find(".C2.C1.P1"));
			Assert.Same(model.FindLocal("P1"), found.Prototype);
		}

		private static Document3D SaveAndRead(Document3D doc)
		{
			// Saves beside the document's own path and reads the file back with the binary reader.
			string strFile = Path.Combine(Path.GetDirectoryName(doc.FilePath), "saved.dfm");
			doc.Save(strFile);
			return (Document3D)Document.ReadBinary(strFile);
		}

		[Fact]
		public void SavedAssemblyKeepsItsModelByPath()
		{
			Document3D model;
			DocumentAt asm;
			PlaceModel(new TMatrix(), out model, out asm);
			Document3D read = SaveAndRead(asm);
			// The read assembly opens the model by path: P1 reads 1000 mm, moving the model's P1
			// to 2 m is seen as 2000, and its part shares the same opened model object.
			Assert.True(((IPoint)read.Find(".C1.P1")).Position == new Vector(1000, 0, 0));
			((DesignPoint)model.FindLocal("P1")).Point = new PointExpression(2, 0, 0);
			Assert.True(((IPoint)read.Find(".C1.P1")).Position == new Vector(2000, 0, 0));
			Assert.Same(model, ((Part)read.FindLocal("C1")).Instance.Assembly.OriginalDocument);
		}

		[Fact]
		public void SavedModelKeepsTheLayersOfItsObjects()
		{
			Document3D model;
			DocumentAt asm;
			Part part = PlaceModel(new TMatrix(), out model, out asm);
			// Q1 and the part are both put on the hidden layer; after reading back, each sits on
			// the read document's hidden layer.
			Point(asm, "Q1", 0).Layer = asm.LayerManager.HiddenLayer;
			part.Layer = asm.LayerManager.HiddenLayer;
			Assert.Same(asm.LayerManager.HiddenLayer, part.Layer);
			Document3D read = SaveAndRead(asm);
			Assert.Same(read.LayerManager.HiddenLayer, ((IVisible)read.FindLocal("Q1")).Layer);
			Assert.Same(read.LayerManager.HiddenLayer, ((IVisible)read.FindLocal("C1")).Layer);
		}

		[Fact]
		public void BindTakesThePartnerInThisDocumentsUnitOnce()
		{
			Document3D mm = new Document3D(Millimetre());
			Document3D m = new Document3D();
			DesignPoint p = Point(mm, "P1", 0);
			DesignPoint partner = Point(m, "Q1", 0.5);
			List<NotifyReason> heard = new List<NotifyReason>();
			p.OnUpdate += (s, a) => heard.Add(a.Reason);
			((IInterface)p).BindInterface(new TMatrix(), null, partner);
			((IInterface)p).BindInterface(new TMatrix(), null, partner);
			// Binding P1 in millimetres to Q1 at 0.5 m sets P1 to 500, and the second bind raises
			// no further INTERFACE_BIND.
			Assert.True(p.Point.Value == new Vector(500, 0, 0));
			Assert.Single(heard.FindAll(r => NotifyReason.INTERFACE_BIND == r));

			DesignVariable dv = Variable(mm, "DV1", "1");
			((IInterface)dv).BindInterface(new TMatrix(), null, Variable(m, "DV2", "2*3"));
			Assert.Equal("2*3", dv.Variable.String);
			Assert.Equal(6.0, dv.Variable.Value);
		}

		[Fact]
		public void TablesBindAndFollowTheDestructionOfEitherSide()
		{
			Document3D model;
			DocumentAt asm;
			Part part = PlaceModel(new TMatrix(), out model, out asm);
			DesignPoint outP = Point(asm, "P9", 0);
			DesignVariable outDV = Variable(asm, "DV9", "0");
			Reference rp = (Reference)part.Find("P1");
			Reference rdv = (Reference)part.Find("DV1");
			// Each table binds at once through the overridden BindInterface: P9 takes P1 as 1000
			// mm, DV9 takes the text 2.5, and the table records the From side's name .DV1.
			part.InterfaceTables = new[] { new InstanceContainer.InterfaceTable(rp, outP), new InstanceContainer.InterfaceTable(rdv, outDV) };
			Assert.True(outP.Point.Value == new Vector(1000, 0, 0));
			Assert.Equal("2.5", outDV.Variable.String);
			Assert.Equal(".DV1", part.InterfaceTables[1].SelectName);

			// A bind request from the To side rebinds that table.
			((DesignPoint)model.FindLocal("P1")).Point = new PointExpression(2, 0, 0);
			// After the model's P1 moves to 2 m, a REQ_BIND raised by P9 rebinds its table to
			// 2000.
			outP.raise_OnUpdate(outP, new LinkEventArgs(NotifyReason.REQ_BIND));
			Assert.True(outP.Point.Value == new Vector(2000, 0, 0));

			// Destroying the To side clears that row's ToReference but keeps the row; destroying
			// the model's P1 drops the first row; destroying the last From reference leaves
			// InterfaceTables null.
			outDV.DestroyObject();
			Assert.Null(part.InterfaceTables[1].ToReference);
			model.FindLocal("P1").DestroyObject();
			Assert.Same(rdv, Assert.Single(part.InterfaceTables).FromReference);
			rdv.DestroyObject();
			Assert.Null(part.InterfaceTables);

			// A From reference that the container hears of only through its table.
			Reference other = (Reference)Place(asm, "C2", "m.dfm", new TMatrix()).Find("DV1");
			part.InterfaceTables = new[] { new InstanceContainer.InterfaceTable(other, Variable(asm, "DV8", "0")) };
			other.DestroyObject();
			Assert.Null(part.InterfaceTables);
		}
	}
}
