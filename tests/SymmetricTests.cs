/*
 * Tests SymmetricManager, which pairs an entity named with ":L" or ":R" with a mirrored twin
 * across the document's SymmetricPlane. MakeDoc loads the updater dictionary from the shipped
 * "Symmetric" folder next to the test binaries before every document, so each test starts from
 * that dictionary. The tests cover building or taking the twin, updates with NonSymmetric set and
 * cleared, XML round trips, destroying a pair, merging dictionary files, transforms in both file
 * formats, cloning frames and expressions, and renaming with undo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Xunit;
using IXRANEX.Managed.Symmetric;

namespace IXRANEX.Managed.Tests
{
	public class SymmetricTests
	{
		/// <summary>
		/// A point type of a caller's own, not in the shipped file.
		/// </summary>
		public class MarkedPoint : DesignPoint
		{
		}

		private static readonly string ShippedDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Symmetric");

		private static Document3D MakeDoc()
		{
			Assert.True(SymmetricManager.SetSymmetricDictionary(ShippedDir));
			Document3D doc = new Document3D();
			doc.UseSymmetric = true;
			doc.SymmetricPlane = Plane.YZ;
			// Each document gets a SimulationConfiguration before symmetric entities are added.
			doc.SimulationConfiguration = new SimulationConfiguration();
			return doc;
		}

		private static DesignPoint AddPoint(Document3D doc, string strName, double x, double y, double z)
		{
			DesignPoint p = new DesignPoint(strName);
			p.Point = new PointExpression(x, y, z);
			doc.Add(p);
			return p;
		}

		/// <summary>
		/// P1:L at (1,2,3) and its manager, both in the document.
		/// </summary>
		private static SymmetricManager MakePair(out Document3D doc, out DesignPoint left)
		{
			doc = MakeDoc();
			left = AddPoint(doc, "P1:L", 1, 2, 3);
			SymmetricManager manager = new SymmetricManager(left, doc);
			doc.Add(manager);
			return manager;
		}

		private static TMatrix Translation(double x, double y, double z)
		{
			// The first nine numbers are the identity orientation and the last three are the
			// translation, as the moves asserted below show.
			return new TMatrix(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, x, y, z });
		}

		[Fact]
		public void ManagerMakesAndKeepsTheMirrorTwin()
		{
			Document3D doc;
			DesignPoint left;
			SymmetricManager m = MakePair(out doc, out left);
			DesignPoint right = (DesignPoint)m.Right;
			Assert.Equal("P1", m.Name);
			Assert.Equal(SymmetricType.LEFT, m.SymType);
			Assert.Same(right, doc.Find(".P1:R"));
			// The YZ plane negates x, so (1,2,3) gets the twin (-1,2,3).
			Assert.Equal(new Vector(-1, 2, 3), right.Position);

			left.IsInterface = true;
			left.Enabled = false;
			left.Point = new PointExpression(4, 5, 6);
			// UpdateSymmetric carries over the mirrored position as well as the IsInterface and
			// Enabled flags.
			m.UpdateSymmetric();
			Assert.Equal(new Vector(-4, 5, 6), right.Position);
			Assert.True(right.IsInterface);
			Assert.False(right.Enabled);

			m.NonSymmetric = true;
			left.Point = new PointExpression(7, 8, 9);
			m.UpdateSymmetric();
			// With NonSymmetric set, the twin keeps its old position.
			Assert.Equal(new Vector(-4, 5, 6), right.Position);

			XmlDocument nav = new XmlDocument();
			nav.LoadXml(((INavigatorItem)m).GetModelNavigatorInformation());
			XmlNodeList members = nav.DocumentElement.SelectNodes("EntityInfo");
			Assert.Equal(2, members.Count);
			// The navigator lists the two members in order, left first and then right.
			Assert.Equal(".P1:L", ((XmlElement)members[0]).GetAttribute("full_name"));
			Assert.Equal(".P1:R", ((XmlElement)members[1]).GetAttribute("full_name"));
		}

		[Fact]
		public void ManagerReadsBackWhatItWrites()
		{
			Document3D doc;
			DesignPoint left;
			SymmetricManager m = MakePair(out doc, out left);
			XmlSerializer sl = new XmlSerializer(typeof(SymmetricManager));
			StringBuilder sb = new StringBuilder();
			using (XmlWriter w = XmlWriter.Create(sb))
				sl.Serialize(w, m);
			SymmetricManager back = (SymmetricManager)sl.Deserialize(new StringReader(sb.ToString()));
			Assert.Equal("P1", back.Name);
			Assert.Equal(SymmetricType.LEFT, back.SymType);
			// Deserializing resolves the members to the existing instances rather than making new
			// ones.
			Assert.Same(left, back.Left);
			Assert.Same(m.Right, back.Right);
		}

		[Fact]
		public void DestroyingOneMemberDestroysThePair()
		{
			Document3D doc;
			DesignPoint left;
			SymmetricManager m = MakePair(out doc, out left);
			ObjectBase right = m.Right;
			left.DestroyObject();
			Assert.Equal(ObjectStateType.DELETE, m.ObjectState);
			Assert.Equal(ObjectStateType.DELETE, right.ObjectState);
			// Destroying either member deletes the manager and the twin as well, leaving the
			// document with no children.
			Assert.Empty(doc.Children);
		}

		[Fact]
		public void DictionaryMergesTheFilesOfAFolderByExactType()
		{
			string dir = Path.Combine(Path.GetTempPath(), "SymmetricTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				File.Copy(Path.Combine(ShippedDir, "DesignEntities.dfsymx"), Path.Combine(dir, "DesignEntities.dfsymx"));
				File.WriteAllText(Path.Combine(dir, "Extra.dfsymx"),
					"<TypeInfo><Updater>" +
					"<Type type=\"" + typeof(MarkedPoint).AssemblyQualifiedName + "\" sym_type=\"IXRANEX.Managed.Symmetric.MirrorUpdater, IXRANEX.Managed\"/>" +
					"<Type type=\"No.Such, Nowhere\" sym_type=\"IXRANEX.Managed.Symmetric.MirrorUpdater, IXRANEX.Managed\"/>" +
					"</Updater><Builder/></TypeInfo>");

				Assert.True(SymmetricManager.SetSymmetricDictionary(ShippedDir));
				// Only the shipped file is loaded here, and MarkedPoint is not in the dictionary
				// even though it derives from DesignPoint, so lookups match the exact type.
				Assert.Throws<KeyNotFoundException>(() => SymmetricManager.SymmetricUpdater[new MarkedPoint()]);

				// The extra file also lists a type that cannot be resolved, and loading still
				// returns true.
				Assert.True(SymmetricManager.SetSymmetricDictionary(dir));
				Assert.IsType<MirrorUpdater>(SymmetricManager.SymmetricUpdater[typeof(DesignPoint)]);
				Assert.IsType<MirrorUpdater>(SymmetricManager.SymmetricUpdater[typeof(DesignVariable)]);
				// Entries from both files are present after merging the folder.
				Assert.IsType<MirrorUpdater>(SymmetricManager.SymmetricUpdater[new MarkedPoint()]);
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void ManagerMovesOriginalByTheMatrixAndQueuesForMembers()
		{
			Document3D doc;
			DesignPoint left;
			SymmetricManager m = MakePair(out doc, out left);
			DesignPoint right = (DesignPoint)m.Right;

			QueryTransform query = new QueryTransform();
			((ITransformable)right).CanBeTransformed(query);
			// Asking whether the twin can be transformed puts its manager in Sym, so the move goes
			// through the manager.
			Assert.Equal(new object[] { m }, query.Sym);

			((ITransformable)m).Transform(Translation(10, 5, 2));
			// Moving by (10,5,2) takes the original from (1,2,3) to (11,7,5), and the twin gets
			// the mirror of that, (-11,7,5).
			Assert.Equal(new Vector(11, 7, 5), left.Position);
			Assert.Equal(new Vector(-11, 7, 5), right.Position);

			// The twin of the other planes moves mirrored in the axis normal to its plane.
			doc.SymmetricPlane = Plane.ZX;
			SymmetricManager zx = new SymmetricManager(AddPoint(doc, "P3:L", 1, 2, 3), doc);
			doc.Add(zx);
			((ITransformable)zx).Transform(Translation(10, 5, 2));
			// ZX negates y and XY negates z, so the twins are (11,-7,5) and (11,7,-5).
			Assert.Equal(new Vector(11, -7, 5), ((DesignPoint)zx.Right).Position);
			doc.SymmetricPlane = Plane.XY;
			SymmetricManager xy = new SymmetricManager(AddPoint(doc, "P4:L", 1, 2, 3), doc);
			doc.Add(xy);
			((ITransformable)xy).Transform(Translation(10, 5, 2));
			Assert.Equal(new Vector(11, 7, -5), ((DesignPoint)xy.Right).Position);
		}

		[Fact]
		public void RightOriginalTakesTheExistingTwinAndNonSymmetricOnlyRenames()
		{
			Document3D doc = MakeDoc();
			DesignPoint left = AddPoint(doc, "P2:L", 0, 0, 0);
			DesignPoint right = AddPoint(doc, "P2:R", 5, 6, 7);
			SymmetricManager m = new SymmetricManager(right, doc);
			doc.Add(m);
			// Built on the right member, the manager takes the existing P2:L as the left one and
			// moves it to the mirror of (5,6,7).
			Assert.Equal(SymmetricType.RIGHT, m.SymType);
			Assert.Same(right, m.Original);
			Assert.Same(left, m.Left);
			Assert.Equal(new Vector(-5, 6, 7), left.Position);

			m.NonSymmetric = true;
			right.Point = new PointExpression(1, 1, 1);
			m.UpdateSymmetric();
			Assert.Equal(new Vector(-5, 6, 7), left.Position);

			m.NonSymmetric = false;
			// Clearing NonSymmetric updates the twin at once, with no call to UpdateSymmetric.
			Assert.Equal(new Vector(-1, 1, 1), left.Position);
		}

		[Fact]
		public void ClonedTwinsMirrorAFramePlacementAndCopyAnExpression()
		{
			Document3D doc = MakeDoc();
			doc.SymmetricPlane = Plane.XY;
			DesignFrame fl = new DesignFrame("F1:L");
			fl.Transformation = new TransformMatrix(new TMatrix(new double[] { 0, 1, 0, -1, 0, 0, 0, 0, 1, 1, 2, 3 }));
			doc.Add(fl);
			DesignFrame fr = (DesignFrame)new SymmetricManager(fl, doc).Right;
			Assert.Same(fr, doc.Find(".F1:R"));
			// The XY plane negates z in the frame's position, (1,2,3) giving (1,2,-3).
			Assert.Equal(new Vector(1, 2, -3), fr.Position);
			Assert.Equal(new OMatrix(new double[] { 0, 1, 0, 1, 0, 0, 0, 0, -1 }), fr.Orientation);

			DesignVariable dl = new DesignVariable("D1:L");
			dl.Variable = new Variable("2*3");
			doc.Add(dl);
			DesignVariable dr = (DesignVariable)new SymmetricManager(dl, doc).Right;
			Assert.Same(dr, doc.Find(".D1:R"));
			// The twin's variable copies the expression text rather than only its value of 6.
			Assert.Equal("2*3", ((Expression)dr.Variable).String);
			Assert.Equal(6.0, dr.Value);
		}

		[Fact]
		public void SymmetryFormatMovesBothByTheMatrixAndNonSymmetricMembersGoAlone()
		{
			Document3D doc;
			DesignPoint left;
			SymmetricManager m = MakePair(out doc, out left);
			DesignPoint right = (DesignPoint)m.Right;
			doc.Format = Document3D.FileFormat.Symmetry;
			((ITransformable)m).Transform(Translation(10, 5, 2));
			Assert.Equal(new Vector(11, 7, 5), left.Position);
			// In the Symmetry format, the twin is moved by the same (10,5,2), not mirrored: -1+10
			// = 9.
			Assert.Equal(new Vector(9, 7, 5), right.Position);

			m.NonSymmetric = true;
			QueryTransform query = new QueryTransform();
			((ITransformable)left).CanBeTransformed(query);
			// A member of a NonSymmetric pair is transformed alone, with nothing queued for the
			// manager.
			Assert.Equal(new object[] { left }, query.Single);
			Assert.Empty(query.Sym);
		}

		[Fact]
		public void ShippedUpdaterRenamesAddsAndKeepsAFrameRightHanded()
		{
			Document3D doc = MakeDoc();
			DesignFrame original = new DesignFrame("F2:L");
			original.Transformation = new TransformMatrix(new TMatrix(new double[] { 1, 0, 0, 0, 0, 1, 0, -1, 0, 1, 2, 3 }));
			doc.Add(original);
			SymmetricManager m = new SymmetricManager(original, doc);
			doc.Add(m);
			DesignFrame twin = (DesignFrame)m.Right;
			Assert.Same(twin, doc.Find(".F2:R"));
			Assert.Equal(new Vector(-1, 2, 3), twin.Position);
			// The expected orientation has determinant +1, as the original's has.
			Assert.Equal(new OMatrix(new double[] { -1, 0, 0, 0, 0, -1, 0, -1, 0 }), twin.Orientation);

			m.NonSymmetric = true;
			original.Name = "F3:L";
			m.UpdateSymmetric();
			// Even with NonSymmetric set, the twin still follows a rename of the original.
			Assert.Equal("F3:R", twin.Name);
		}

		[Fact]
		public void RenamingTheManagerRenamesItsMembersThroughUndoAndRedo()
		{
			Document3D doc;
			DesignPoint left;
			SymmetricManager m = MakePair(out doc, out left);
			ObjectBase right = m.Right;
			m.Name = "B";
			// Renaming the manager renames both members, and one undo or redo changes all three
			// names together.
			Assert.Equal(new[] { "B:L", "B:R" }, new[] { left.Name, ((INamed)right).Name });
			doc.HistoryManager.Undo();
			Assert.Equal(new[] { "P1:L", "P1:R" }, new[] { left.Name, ((INamed)right).Name });
			doc.HistoryManager.Redo();
			Assert.Equal(new[] { "B:L", "B:R" }, new[] { left.Name, ((INamed)right).Name });
		}
	}
}
