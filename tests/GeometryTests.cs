/*
 * Checks placement and geometry of design points and frames: when frames raise TRANSFORM, how
 * Transform moves objects and how QueryTransform sorts them, detection and rollback of circular
 * point links, links following or releasing their target, the XML round trip of a linked frame,
 * Celsius offsets in unit conversion, and TMatrix product order and inverse. RotZ and Move build
 * twelve-value matrices, nine rotation values then the position; Listen records the reasons raised
 * after it is attached, and Point builds a design point at fixed coordinates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace IXRANEX.Managed.Tests
{
	public class GeometryTests
	{
		/// <summary>
		/// 90° about Z (X axis along global Y), then the position.
		/// </summary>
		private static TMatrix RotZ(double x, double y, double z)
		{
			return new TMatrix(new double[] { 0, 1, 0, -1, 0, 0, 0, 0, 1, x, y, z });
		}

		/// <summary>
		/// Identity rotation with the given position, so the matrix only translates.
		/// </summary>
		private static TMatrix Move(double x, double y, double z)
		{
			return new TMatrix(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, x, y, z });
		}

		private static List<NotifyReason> Listen(ObjectBase ob)
		{
			List<NotifyReason> heard = new List<NotifyReason>();
			ob.OnUpdate += (s, a) => heard.Add(a.Reason);
			return heard;
		}

		private static DesignPoint Point(string name, double x, double y, double z)
		{
			DesignPoint p = new DesignPoint(name);
			p.Point = new PointExpression(x, y, z);
			return p;
		}

		[Fact]
		public void FramePlacementRaisesTransformOnlyOnChange()
		{
			DesignFrame f = new DesignFrame("F1");
			List<NotifyReason> heard = Listen(f);
			f.Transformation = new TransformMatrix(Move(1, 0, 0));
			// The second, equal assignment must raise nothing, so heard holds a single TRANSFORM.
			f.Transformation = new TransformMatrix(Move(1, 0, 0));
			Assert.Equal(new[] { NotifyReason.TRANSFORM }, heard.ToArray());
			Assert.True(f.Position == new Vector(1, 0, 0));
			Assert.True(f.GetDirection(Coordinate.Z) == new Vector(0, 0, 1));

			// The rotated matrix adds one event; assigning it again is silent, so two in all.
			f.TransformationMatrix = RotZ(1, 0, 0);
			f.TransformationMatrix = RotZ(1, 0, 0);
			Assert.Equal(2, heard.Count);
			// Under RotZ the frame's X axis points along global Y.
			Assert.True(f.GetDirection(Coordinate.X) == new Vector(0, 1, 0));

			DesignFrame empty = new DesignFrame();
			// A frame made without a name has no Position until Initialize gives it a
			// point-and-orientation transform equal to the identity matrix.
			Assert.Null(empty.Position);
			empty.Initialize(null);
			Assert.IsType<TransformPointAndOrientation>(empty.Transformation);
			Assert.True(empty.TransformationMatrix == new TMatrix());
		}

		[Fact]
		public void TransformMovesSingleObjectsAndSortsThem()
		{
			Document3D doc = new Document3D();
			DesignPoint p = Point("P1", 1, 2, 3);
			DesignFrame f = new DesignFrame("F1");
			f.Transformation = new TransformMatrix(RotZ(1, 0, 0));
			DesignFrame g = new DesignFrame("F2");
			g.Transformation = new TransformPointAndOrientation(new PointLink(p), new OrientationMatrix());
			doc.Add(p);
			doc.Add(f);
			doc.Add(g);

			List<NotifyReason> heard = Listen(p);
			((ITransformable)p).Transform(Move(10, 0, 0));
			// Moving (1, 2, 3) by (10, 0, 0) gives (11, 2, 3), and the point reports the
			// mixed-case Transform reason, not TRANSFORM.
			Assert.True(p.Position == new Vector(11, 2, 3));
			Assert.Equal(new[] { NotifyReason.Transform }, heard.ToArray());

			((ITransformable)f).Transform(RotZ(0, 0, 0));
			// The frame keeps a plain matrix transform, now its old matrix times the applied one;
			// its position (1, 0, 0) rotated 90° about Z lands at (0, 1, 0).
			Assert.IsType<TransformMatrix>(f.Transformation);
			Assert.True(f.TransformationMatrix == RotZ(1, 0, 0) * RotZ(0, 0, 0));
			Assert.True(f.Position == new Vector(0, 1, 0));

			// Objects placed by a value or a matrix are sorted into Single; F2, placed through a
			// link to P1, goes to SingleParam.
			QueryTransform query = new QueryTransform();
			((ITransformable)p).CanBeTransformed(query);
			((ITransformable)f).CanBeTransformed(query);
			((ITransformable)g).CanBeTransformed(query);
			Assert.Equal(new object[] { p, f }, query.Single);
			Assert.Equal(new object[] { g }, query.SingleParam);
		}

		[Fact]
		public void CircularReferenceFollowsPointLinks()
		{
			DesignPoint p1 = new DesignPoint();
			DesignPoint p2 = new DesignPoint();
			p1.Point = new PointLink(p2);
			p2.Point = new PointLink(p1);
			// A false result means a loop: the two points link each other, and the following call
			// throws DFException.
			Assert.False(p1.CheckCircularReference());
			Assert.Throws<DFException>(() => p1.FixUp(p2));

			DesignPoint p3 = Point("P3", 0, 0, 0);
			DesignPoint p4 = new DesignPoint("P4");
			DesignPoint p5 = new DesignPoint("P5");
			p4.Point = new PointLink(p3);
			p5.Point = new PointLink(p4);
			// The chain P5 to P4 to P3 ends at a fixed point, so the check passes.
			Assert.True(p5.CheckCircularReference());
		}

		[Fact]
		public void ALoopMadeByAssignmentIsRefusedAndRolledBack()
		{
			Document3D doc = new Document3D();
			DesignPoint na = Point("Na", 1, 0, 0);
			DesignPoint nb = Point("Nb", 0, 1, 0);
			doc.Add(na);
			doc.Add(nb);
			na.Point = new PointLink(nb);
			// Closing the loop Na to Nb to Na throws with the resource message and leaves Nb at
			// (0, 1, 0); Na still follows Nb afterwards, as its new position (0, 2, 0) shows.
			DFException e = Assert.Throws<DFException>(() => nb.Point = new PointLink(na));
			Assert.Equal(Utility.Resource.GetText("ID_INFORM_CircularReferenceSimpleMSG"), e.Message);
			Assert.True(nb.Position == new Vector(0, 1, 0));
			nb.Point = new PointExpression(0, 2, 0);
			Assert.True(na.Position == new Vector(0, 2, 0));
		}

		[Fact]
		public void LinkTermsFollowTheirTargetAndLetGoWhenItIsDestroyed()
		{
			DesignPoint target = Point("P1", 1, 0, 0);
			DesignPoint p = new DesignPoint("P2");
			p.Point = new PointLink(target);
			DesignFrame f = new DesignFrame("F1");
			f.Transformation = new TransformPointAndOrientation(new PointLink(target), new OrientationMatrix());
			List<NotifyReason> heardP = Listen(p);
			List<NotifyReason> heardF = Listen(f);

			target.Point = new PointExpression(5, 0, 0);
			// After the move and a hand-raised DimensionChanged, both dependents read (5, 0, 0);
			// P2 hears Transform then DimensionChanged, F1 hears TRANSFORM twice.
			target.raise_OnUpdate(target, new LinkEventArgs(NotifyReason.DimensionChanged));
			Assert.True(p.Position == new Vector(5, 0, 0));
			Assert.True(f.Position == new Vector(5, 0, 0));
			Assert.Equal(new[] { NotifyReason.Transform, NotifyReason.DimensionChanged }, heardP.ToArray());
			Assert.Equal(new[] { NotifyReason.TRANSFORM, NotifyReason.TRANSFORM }, heardF.ToArray());

			bool pLeft = false;
			p.OnDestroy += (s, a) => pLeft = true;
			// Destroying the target destroys P2, whose point is the link, while F1 turns into a
			// plain matrix transform that keeps its last position.
			target.DestroyObject();
			Assert.True(pLeft);
			Assert.IsType<TransformMatrix>(f.Transformation);
			Assert.True(f.Position == new Vector(5, 0, 0));
		}

		[Fact]
		public void LinkedFrameRoundTripsThroughXml()
		{
			DesignPoint target = Point("P1", 4, 5, 6);
			DesignFrame f = new DesignFrame("F1");
			f.Transformation = new TransformPointAndOrientation(new PointLink(target),
				new OrientationTwoDirections(new DirectionExpression(new Vector(0, 1, 0)), new DirectionExpression(new Vector(1, 0, 0))));
			// Deserialising must rebuild the same matrix and resolve the link to the very same P1
			// object.
			XmlSerializer ser = new XmlSerializer(typeof(DesignFrame));
			StringWriter wr = new StringWriter();
			ser.Serialize(wr, f);
			DesignFrame back = (DesignFrame)ser.Deserialize(new StringReader(wr.ToString()));

			Assert.True(back.TransformationMatrix == f.TransformationMatrix);
			Assert.Same(target, ((PointLink)((TransformPointAndOrientation)back.Transformation).PointTerm).LinkPoint);
		}

		[Fact]
		public void ConvertFactorShiftsOnlyACelsiusTemperature()
		{
			Unit si = new Unit();
			Unit.ConvertFactor factor = new Unit.ConvertFactor(si, new Unit("N", "mm", "t", "s", "K"));
			// Kelvin between SI and an N-mm-t-s-K unit has no offset, so 27 stays 27.
			Assert.Equal(27.0, factor.CalculateShiftingUnit("K", 27.0));

			Unit celsius = new Unit("N", "m", "kg", "s", "C");
			// Only a Celsius side shifts: from Celsius to SI 27 + 273.15 = 300.15, from SI to
			// Celsius 27 - 273.15 = -246.15; a per-Kelvin factor stays 1, since a temperature step
			// has the same size in both.
			Assert.Equal(300.15, new Unit.ConvertFactor(celsius, si).CalculateShiftingUnit("K", 27.0), 9);
			Assert.Equal(-246.15, new Unit.ConvertFactor(si, celsius).CalculateShiftingUnit("K", 27.0), 9);
			Assert.Equal(1.0, new Unit.ConvertFactor(si, celsius)["1/K"]);
		}

		[Fact]
		public void MatrixProductAppliesLeftFirstAndInverseUndoesIt()
		{
			TMatrix a = RotZ(0, 0, 0);
			TMatrix b = Move(10, 0, 0);
			VectorBase p = new Vector(1, 0, 0);
			// The left matrix applies first: (1, 0, 0) rotates to (0, 1, 0) and then moves to (10,
			// 1, 0); in the other order it moves to (11, 0, 0) and then rotates to (0, 11, 0).
			Assert.True(p * (a * b) == new Vector(10, 1, 0));
			Assert.True(p * (b * a) == new Vector(0, 11, 0));

			TMatrix ab = a * b;
			// A matrix times its inverse is the identity, and a point passed through both comes
			// back unchanged.
			Assert.True(ab * ab.InverseTransformationMatrix == new TMatrix());
			Assert.True(p * ab * ab.InverseTransformationMatrix == p);
		}
	}
}
