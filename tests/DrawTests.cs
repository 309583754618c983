/*
 * Checks what Draw adds to a Canvas for a design point, a variable, a frame and gravity: one
 * IconInfo per visible object, carrying its full type name, its key as 0x-prefixed hexadecimal and
 * a list of transforms. A hidden object, or gravity with a zero vector, adds nothing. The last
 * fact checks that editing gravity raises one UpdateScene event per component that actually
 * changes and marks the document modified.
 */
using System;
using System.Collections.Generic;
using IXRANEX.Managed.Render;
using Xunit;

namespace IXRANEX.Managed.Tests
{
	public class DrawTests
	{
		/// <summary>
		/// Formats the key the way IconInfo.Key is expected to carry it, for example 0xFF for 255.
		/// </summary>
		private static string HexKey(ObjectBase ob)
		{
			return "0x" + ob.Key.ToUInt64().ToString("X");
		}

		[Fact]
		public void DesignPointDrawsOneIconAtItsPositionUnlessHidden()
		{
			DesignPoint p = new DesignPoint("P1");
			p.Point = new PointExpression(1, 2, 3);
			Canvas canvas = new Canvas();
			p.Draw(canvas);
			IconInfo info = Assert.Single(canvas.Icons);
			Assert.Equal("IXRANEX.Managed.DesignPoint", info.Type);
			// A point's icon carries exactly one transform, whose Position is the point's
			// coordinates.
			Assert.True(new Vector(1, 2, 3) == Assert.Single(info.Transforms).Position);
			Assert.Equal(HexKey(p), info.Key);

			p.Hide = true;
			Canvas hidden = new Canvas();
			p.Draw(hidden);
			Assert.Empty(hidden.Icons);
		}

		[Fact]
		public void VariableDrawsAtIdentityAndFrameWithItsMatrix()
		{
			Canvas canvas = new Canvas();
			DesignVariable dv = new DesignVariable("DV1");
			// A variable has no placement, so its icon carries the identity matrix.
			dv.Draw(canvas);

			// The frame's icon must carry exactly this matrix, rotation and position (4, 5, 6)
			// included.
			TMatrix tm = new TMatrix(new double[] { 0, 1, 0, -1, 0, 0, 0, 0, 1, 4, 5, 6 });
			DesignFrame frame = new DesignFrame("F1");
			frame.Transformation = new TransformMatrix(tm);
			frame.Draw(canvas);

			Assert.Equal(2, canvas.Icons.Count);
			Assert.Equal("IXRANEX.Managed.DesignVariable", canvas.Icons[0].Type);
			Assert.True(new TMatrix() == canvas.Icons[0].Transforms[0]);
			Assert.Equal(HexKey(dv), canvas.Icons[0].Key);
			Assert.Equal("IXRANEX.Managed.DesignFrame", canvas.Icons[1].Type);
			Assert.True(tm == canvas.Icons[1].Transforms[0]);
		}

		[Fact]
		public void GravityDrawsAlongItsDirectionUnlessZeroOrHidden()
		{
			Gravity g = new Gravity();
			Canvas canvas = new Canvas();
			g.Draw(canvas);
			IconInfo info = Assert.Single(canvas.Icons);
			Assert.Equal("IXRANEX.Managed.Gravity", info.Type);
			// Default gravity points along -Y, and the icon lays its Z axis along that direction.
			Assert.True(new Vector(0, -1, 0) == info.Transforms[0][Coordinate.Z]);
			Assert.Equal(HexKey(g), info.Key);

			Canvas zero = new Canvas();
			// A zero vector and a hidden gravity both draw into the same canvas, which must stay
			// empty.
			new Gravity(new Vector(0, 0, 0)).Draw(zero);
			g.Hide = true;
			g.Draw(zero);
			Assert.Empty(zero.Icons);
		}

		[Fact]
		public void GravityEditsRaiseOneSceneUpdatePerChangedComponent()
		{
			Document3D doc = new Document3D();
			Gravity g = new Gravity();
			doc.Add(g);
			// Clearing Modified first lets the test see that the first edit sets it again.
			doc.Modified = false;
			List<NotifyReason> heard = new List<NotifyReason>();
			g.OnUpdate += (s, a) => heard.Add(a.Reason);

			g.X = 1;
			Assert.Equal(NotifyReason.UpdateScene, Assert.Single(heard));
			Assert.True(doc.Modified);
			// Assigning the value X already has raises nothing more.
			g.X = 1;
			Assert.Single(heard);

			heard.Clear();
			// All three components differ from the current ones, so three events; the next
			// assignment changes only Z, from 4 to 5, and adds a single event, four in all.
			g.Vector = new Vector(2, 3, 4);
			Assert.Equal(3, heard.Count);
			Assert.True(new Vector(2, 3, 4) == g.Vector);
			g.Vector = new Vector(2, 3, 5);
			Assert.Equal(4, heard.Count);
		}
	}
}
