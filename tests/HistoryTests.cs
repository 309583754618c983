/*
 * Drives the document's HistoryManager through undo and redo of interface flags and names,
 * CADOperation steps, cascading destroys, snapshots of replaced points, merged operations,
 * private-field swaps, instance containers, Ogden terms, dependent values, marker transforms,
 * enable switches, renames and comments. Each fact builds a Document3D and edits it so the history
 * records steps, then undoes and redoes them while checking values, links, events and the names in
 * UndoNames, whose index 0 is the latest step. NewDocWithPoint returns a document holding one
 * named point through its out parameter.
 */
using System;
using System.Collections.Generic;
using IXRANEX.Managed.History;
using IXRANEX.Managed.Material;
using IXRANEX.Managed.Utility;
using Xunit;

namespace IXRANEX.Managed.Tests
{
	public class HistoryTests
	{
		/// <summary>
		/// Declares nothing of its own, so any private field reached through it belongs to
		/// Document3D or one of its bases.
		/// </summary>
		private class ModelDocument : Document3D
		{
		}

		/// <summary>
		/// Only forwards the name and instance to the InstanceContainer constructor, so history
		/// events for containers can be seen.
		/// </summary>
		[Serializable]
		private class Part : InstanceContainer
		{
			public Part(string strName, Instance instance)
				: base(strName, instance)
			{
			}
		}

		private static Document3D NewDocWithPoint(string strName, out DesignPoint p)
		{
			Document3D doc = new Document3D();
			p = new DesignPoint(strName);
			doc.Add(p);
			return doc;
		}

		[Fact]
		public void InterfaceFollowsUndoRedoAndDestroy()
		{
			DesignPoint outside = new DesignPoint("P0");
			outside.IsInterface = true;
			// Outside a document the flag cannot be set and still reads false.
			Assert.False(outside.IsInterface);

			DesignPoint p;
			Document3D doc = NewDocWithPoint("P1", out p);
			InterfaceManager itfs = doc.Interfaces;
			p.IsInterface = true;
			Assert.True(p.IsInterface);
			string strXml = Assert.Single(doc.InterfaceXmls);
			Assert.Contains("Name=\"P1\"", strXml);
			// The segment passes only the middle two of the four names, a and b.
			itfs.SetInterfaceNames(p, new ArraySegment<string>(new[] { "x", "a", "b", "y" }, 1, 2));
			Assert.Equal(new[] { "a", "b" }, itfs.GetInterfaceNames(p));

			HistoryManager history = doc.HistoryManager;
			// Undo removes steps in reverse order, first the names, then the flag with its XML;
			// redo replays them in order.
			history.Undo();
			Assert.Empty(itfs.GetInterfaceNames(p));
			history.Undo();
			Assert.False(p.IsInterface);
			Assert.Empty(doc.InterfaceXmls);
			history.Redo();
			Assert.True(p.IsInterface);
			Assert.Equal(new[] { strXml }, doc.InterfaceXmls);
			history.Redo();
			Assert.Equal(new[] { "a", "b" }, itfs.GetInterfaceNames(p));

			// Clearing the flag drops the XML; one undo restores both.
			p.IsInterface = false;
			Assert.False(p.IsInterface);
			Assert.Empty(doc.InterfaceXmls);
			history.Undo();
			Assert.True(p.IsInterface);
			Assert.Equal(new[] { strXml }, doc.InterfaceXmls);
			// Setting the flag again is recorded as a simple-value step; undoing it notifies
			// child-updated listeners with p as sender and leaves the XML and names in place.
			p.IsInterface = true;
			Assert.Equal("DocumentSimpleValueModifiedEvent", history.UndoNames[0]);
			List<object> lstUpdated = new List<object>();
			doc.OnChildUpdated += (s, a) => lstUpdated.Add(s);
			history.Undo();
			Assert.Contains(p, lstUpdated);
			Assert.Equal(new[] { strXml }, doc.InterfaceXmls);
			Assert.Equal(new[] { "a", "b" }, itfs.GetInterfaceNames(p));

			p.DestroyObject();
			// Destroying the point leaves the manager with no interface objects.
			Assert.Equal(0, itfs.GetNumInterfaceObject());
		}

		[Fact]
		public void CadOperationsRunAsOneNamedStep()
		{
			Document3D doc = new Document3D();
			ISO iso = new ISO("S1");
			iso.Initialize(null);
			doc.Add(iso);
			string strOld = iso.ShearModulus.String;
			// The flag and the value change in one step named by the resource text; undo restores
			// the old string, whose value is 1.
			CADOperation.SetShearModulus(iso, true, "8.0e4");
			Assert.True(iso.UseShearModulusWithUserInput);
			Assert.Equal(80000.0, iso.ShearModulus.Value);
			Assert.Equal(new[] { Resource.GetText("ID_OPERATION_Set_ShearModulus") }, doc.HistoryManager.UndoNames);
			doc.HistoryManager.Undo();
			Assert.False(iso.UseShearModulusWithUserInput);
			Assert.Equal(strOld, iso.ShearModulus.String);
			Assert.Equal(1.0, iso.ShearModulus.Value);

			DesignFrame f = new DesignFrame("F1");
			doc.Add(f);
			List<LinkEventArgs> events = new List<LinkEventArgs>();
			f.OnUpdate += (s, a) => events.Add(a);
			TransformBase t = f.Transformation;
			// A transform equal to the current identity changes nothing: the same object stays, no
			// event is raised and no step is recorded.
			CADOperation.SetMarkerTramsform(f, new TransformMatrix());
			Assert.Same(t, f.Transformation);
			Assert.Empty(events);
			Assert.Empty(doc.HistoryManager.UndoNames);

			DesignPoint p = new DesignPoint("P1");
			doc.Add(p);
			p.IsInterface = true;
			// The operation records its own step, named by the resource text.
			CADOperation.SetInterfaceNames(doc, new Dictionary<IInterface, List<string>> { { p, new List<string> { "x" } } });
			Assert.Equal(new[] { "x" }, doc.Interfaces.GetInterfaceNames(p));
			Assert.Equal(Resource.GetText("ID_OPERATION_Set_InterfaceNames"), doc.HistoryManager.UndoNames[0]);
		}

		[Fact]
		public void DestroyCascadesCircularUndoFailsAndRenameUndoes()
		{
			DesignPoint p1;
			Document3D doc = NewDocWithPoint("P1", out p1);
			DesignPoint p2 = new DesignPoint("P2");
			doc.Add(p2);
			p2.Point = new PointLink(p1);
			// Destroying P1 also destroys P2, which links to it, leaving the document empty.
			p1.DestroyObject();
			Assert.Empty(doc.Children);

			DesignPoint a;
			doc = NewDocWithPoint("A", out a);
			DesignPoint b = new DesignPoint("B");
			doc.Add(b);
			b.Point = new PointLink(a);
			PointLink linkOfA = new PointLink(new DesignPoint("C"));
			a.Point = linkOfA;
			PointBase plain = new PointExpression(1, 2, 3);
			b.Point = plain;
			// B linked to A, then A to a detached C, then B became plain; re-aiming A's link at B
			// by key means undoing B's last change would bring back B linking to A while A links
			// to B. That loop makes Undo throw, B keeps the plain point, the step stays undoable
			// and there is nothing to redo.
			linkOfA.LinkPointKey = b.Key.ToUInt64();
			Assert.Throws<DFException>(() => doc.HistoryManager.Undo());
			Assert.Same(plain, b.Point);
			Assert.True(doc.HistoryManager.CanUndo);
			Assert.False(doc.HistoryManager.CanRedo);

			// A rename is undone and redone as a plain step.
			a.Name = "A2";
			doc.HistoryManager.Undo();
			Assert.Equal("A", a.Name);
			doc.HistoryManager.Redo();
			Assert.Equal("A2", a.Name);
		}

		[Fact]
		public void SnapshotRestoresReplacedChildAndLinks()
		{
			DesignPoint p;
			Document3D doc = NewDocWithPoint("P1", out p);
			DesignPoint q = new DesignPoint("Q1");
			PointBase old = p.Point;
			p.Point = new PointLink(q);
			q.Point = new PointExpression(4, 0, 0);
			Assert.Equal(4.0, p.X);
			PointBase link = p.Point;

			// Undo puts the old point object itself back, owned by p again, and the link loses its
			// owner, so p stops hearing Q1's changes.
			doc.HistoryManager.Undo();
			Assert.Same(old, p.Point);
			Assert.Same(p, old.Owner);
			Assert.Null(link.Owner);
			List<LinkEventArgs> events = new List<LinkEventArgs>();
			p.OnUpdate += (s, a) => events.Add(a);
			q.Point = new PointExpression(5, 0, 0);
			Assert.Empty(events);

			// Redo puts the same link object back and reconnects it, so p follows Q1 to 6.
			doc.HistoryManager.Redo();
			Assert.Same(link, p.Point);
			q.Point = new PointExpression(6, 0, 0);
			Assert.Equal(6.0, p.X);
			Assert.NotEmpty(events);
		}

		[Fact]
		public void MergingOperationsShareOneStepUntilSomethingElseComes()
		{
			Document3D doc = new Document3D();
			ISO iso = new ISO("S1");
			iso.Initialize(null);
			doc.Add(iso);
			// Two shear-modulus operations in a row on one material merge into one step: undo
			// returns to 1, redo to the last state, 3 with the flag cleared.
			CADOperation.SetShearModulus(iso, true, "2");
			CADOperation.SetShearModulus(iso, false, "3");
			Assert.Single(doc.HistoryManager.UndoNames);
			doc.HistoryManager.Undo();
			Assert.Equal(1.0, iso.ShearModulus.Value);
			doc.HistoryManager.Redo();
			Assert.Equal(3.0, iso.ShearModulus.Value);
			Assert.False(iso.UseShearModulusWithUserInput);

			// After an undo a new operation clears redo; the rename between the operations stops
			// the merging, so 4 and 5 are separate steps, three in all, and one undo returns to 4.
			doc.HistoryManager.Undo();
			CADOperation.SetShearModulus(iso, true, "4");
			Assert.False(doc.HistoryManager.CanRedo);
			iso.Name = "S2";
			CADOperation.SetShearModulus(iso, true, "5");
			Assert.Equal(3, doc.HistoryManager.UndoNames.Count);
			doc.HistoryManager.Undo();
			Assert.Equal(4.0, iso.ShearModulus.Value);
		}

		[Fact]
		public void SimpleValueSwapsAPrivateFieldOfABaseType()
		{
			ModelDocument doc = new ModelDocument();
			// Records a step that puts a new list into the private field m_lstInterfaceXml, found
			// on a base type of ModelDocument; the interface added next lives in that list, so
			// undo leaves InterfaceXmls empty and redo brings it back.
			DocumentSimpleValueModifiedEvent<List<string>>.DocumentSimpleValueModified(doc, doc, "m_lstInterfaceXml", new List<string>());
			doc.AddInterface("<Interface />");
			doc.HistoryManager.Undo();
			Assert.Empty(doc.InterfaceXmls);
			doc.HistoryManager.Redo();
			Assert.Equal(new[] { "<Interface />" }, doc.InterfaceXmls);
		}

		[Fact]
		public void InstancesPutInAndTakenOutAreRecorded()
		{
			Document3D doc = new Document3D();
			// The instance wraps an assembly made from a separate empty document.
			Part part = new Part("I1", new Instance(new Document3D().CreateAssembly(), new TransformMatrix()));
			doc.Add(part);
			Assert.Equal(new[] { "CreatedInstanceContainerHistEvent" }, doc.HistoryManager.UndoNames);
			// A destroy request on the container is recorded as a removal step, now the latest.
			part.LinkRequestDestroy(null, null);
			Assert.Equal("RemovedInstanceContainerHistEvent", doc.HistoryManager.UndoNames[0]);
		}

		[Fact]
		public void UndoGivesOgdenItsTermsBack()
		{
			Document3D doc = new Document3D(new Unit("N", "mm", "t", "s", "K"));
			Ogden ogden = new Ogden("O1");
			ogden.Initialize(doc.InitialConvertFactor);
			doc.Add(ogden);
			// After SetModified a fourth term is appended by replacing the whole array; undo
			// leaves the three starting terms, whose Mu values in this millimetre document round
			// to 0.63, 0.0012 and -0.01, and redo returns the fourth with Mu 7.
			ogden.SetModified(ModifiedResult.ModifiedType.CHANGE, doc);
			Ogden.Contents extra = new Ogden.Contents();
			extra.Mu.String = "7";
			ogden.ArrayContent = new List<Ogden.Contents>(ogden.ArrayContent) { extra }.ToArray();
			doc.HistoryManager.Undo();
			Assert.Equal(new[] { 0.63, 0.0012, -0.01 }, Array.ConvertAll(ogden.ArrayContent, c => Math.Round(c.Mu.Value, 6)));
			doc.HistoryManager.Redo();
			Assert.Equal(7.0, ogden.ArrayContent[3].Mu.Value);
		}

		[Fact]
		public void UndoOfADestroyBringsTheLinkedPairBack()
		{
			Document3D doc = new Document3D();
			DesignPoint p1 = new DesignPoint("P1");
			p1.Point = new PointExpression(1, 2, 3);
			DesignPoint p2 = new DesignPoint("P2");
			p2.Point = new PointLink(p1);
			doc.Add(p1);
			doc.Add(p2);
			// Destroying P1 also takes P2, which links to it, out of the document, yet both go
			// into one step; undo puts both back under their names and relinks them, as P2
			// following P1 to x = 4 shows.
			p1.DestroyObject();
			Assert.Null(p2.Document);
			Assert.Single(doc.HistoryManager.UndoNames);

			doc.HistoryManager.Undo();
			Assert.Same(p1, doc.Find(".P1"));
			Assert.Same(p2, doc.Find(".P2"));
			doc.HistoryManager.Redo();
			Assert.Empty(doc.Children);
			doc.HistoryManager.Undo();
			p1.Point = new PointExpression(4, 0, 0);
			Assert.Equal(4.0, p2.X);
		}

		[Fact]
		public void UndoOfAValueReachesItsDependents()
		{
			Document3D doc = new Document3D();
			DesignVariable span = new DesignVariable("Span");
			doc.Add(span);
			span.Variable.Value = 10;
			DesignVariable twice = new DesignVariable("Twice");
			doc.Add(twice);
			twice.Variable = new Variable("Span*2");
			DesignPoint p;
			doc.Add(p = new DesignPoint("P1"));
			((PointExpression)p.Point).Set("Span, 0, 0");
			span.Variable.Value = 20;
			Assert.Equal(40.0, twice.Value);
			List<NotifyReason> reasons = new List<NotifyReason>();
			twice.OnUpdate += (s, a) => reasons.Add(a.Reason);
			p.OnUpdate += (s, a) => reasons.Add(a.Reason);

			// Twice is Span*2 and P1's x is Span; undoing Span from 20 to 10 gives Twice 20 and x
			// 10, each raising one DimensionChanged, and redo gives 40 and 20.
			doc.HistoryManager.Undo();
			Assert.Equal(20.0, twice.Value);
			Assert.Equal(10.0, p.X);
			Assert.Equal(new[] { NotifyReason.DimensionChanged, NotifyReason.DimensionChanged }, reasons.ToArray());
			doc.HistoryManager.Redo();
			Assert.Equal(40.0, twice.Value);
			Assert.Equal(20.0, p.X);
		}

		[Fact]
		public void MarkerOperationIsOneUndoableStep()
		{
			Document3D doc = new Document3D();
			DesignFrame f = new DesignFrame("F1");
			doc.Add(f);
			// Clearing Modified first shows that the operation sets it again.
			doc.Modified = false;
			List<LinkEventArgs> events = new List<LinkEventArgs>();
			f.OnUpdate += (s, a) => events.Add(a);
			TMatrix t = new TMatrix(new double[] { 0, 1, 0, -1, 0, 0, 0, 0, 1, 5, 6, 7 });
			// One TRANSFORM event and one named step; undo returns the identity matrix and redo
			// returns t.
			CADOperation.SetMarkerTramsform(f, new TransformMatrix(t));
			Assert.Equal(NotifyReason.TRANSFORM, Assert.Single(events).Reason);
			Assert.True(doc.Modified);
			Assert.Equal(new[] { Resource.GetText("ID_OPERATION_Set_MarkerTransform") }, doc.HistoryManager.UndoNames);

			doc.HistoryManager.Undo();
			Assert.True(f.TransformationMatrix == new TMatrix());
			doc.HistoryManager.Redo();
			Assert.True(f.TransformationMatrix == t);
		}

		[Fact]
		public void EnableSwitchIsOneUndoableStep()
		{
			Document3D doc = new Document3D();
			doc.SimulationConfiguration = new SimulationConfiguration();
			DesignPoint u1 = new DesignPoint("U1");
			doc.Add(u1);
			// Disabling is one step; undo re-enables the point and empties the configuration's
			// disabled list.
			u1.Enabled = false;
			Assert.Single(doc.HistoryManager.UndoNames);
			doc.HistoryManager.Undo();
			Assert.True(u1.Enabled);
			Assert.Empty(doc.SimulationConfiguration.DisableEntities);
			doc.HistoryManager.Redo();
			Assert.False(u1.Enabled);
		}

		[Fact]
		public void RenameOfAVariableIsOneStepThatItsPointFollows()
		{
			Document3D doc = new Document3D();
			DesignVariable span = new DesignVariable("Span");
			span.Variable = new Variable(3.0);
			DesignPoint p = new DesignPoint("P1");
			doc.Add(span);
			doc.Add(p);
			((PointExpression)p.Point).Set("Span, 0, 0");
			int nSteps = doc.HistoryManager.UndoNames.Count;
			// The rename adds exactly one step; after undo the expression still uses the variable
			// object, and after redo the point follows its value, 4.
			span.Name = "Width";
			Assert.Equal(nSteps + 1, doc.HistoryManager.UndoNames.Count);
			doc.HistoryManager.Undo();
			Assert.Equal("Span", span.Name);
			Assert.True(p.Point.IsUsed(span));
			doc.HistoryManager.Redo();
			Assert.Equal("Width", span.Name);
			span.Variable.Value = 4;
			Assert.Equal(4.0, p.X);
		}

		[Fact]
		public void UndoGivesBackAnEmptyComment()
		{
			Document3D doc = new Document3D();
			Entity<InlineProp> b = new Tests.Part("B1");
			DesignVariable dv = new DesignVariable("Dc");
			doc.Add(b);
			doc.Add(dv);
			b.Comment = "c1";
			dv.Comment = "n";
			// Both objects started without a comment, so two undos must give null back, and two
			// redos return both texts.
			doc.HistoryManager.Undo();
			doc.HistoryManager.Undo();
			Assert.Null(b.Comment);
			Assert.Null(dv.Comment);
			doc.HistoryManager.Redo();
			doc.HistoryManager.Redo();
			Assert.Equal("c1", b.Comment);
			Assert.Equal("n", dv.Comment);
		}
	}
}
