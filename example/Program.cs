/*
 * Runs the library once from Main and prints each result. It fills a matrix cell, switches off a
 * design variable in a model document, and makes a steel material's Young's modulus the expression
 * "E1*2". It then undoes a shear modulus change through the document history, moves a point that a
 * frame is placed on, and mirrors a point across the YZ plane. Each object is added to the
 * document before it is used with it.
 */
using System;
using IXRANEX.Managed;
using IXRANEX.Managed.Material;
using IXRANEX.Managed.Symmetric;

namespace Example
{
	/// <summary>
	/// Uses the library as a caller would and prints what it computed.
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			VariableMatrix matrix = new VariableMatrix(2, 2);
			matrix.SetData(new Variable(5.0), 1, 0);
			Console.WriteLine("Matrix: " + matrix.GetAllValue());

			Document3D doc = new Document3D(new Unit("N", "mm", "t", "s", "K"));
			doc.SimulationConfiguration = new SimulationConfiguration();
			DesignVariable dv = new DesignVariable("E1");
			dv.Variable = new Variable(210000.0);
			doc.Add(dv);
			dv.Enabled = false;
			Console.WriteLine(dv.FullName + " enabled: " + dv.Enabled + ", disabled entities: " + doc.SimulationConfiguration.DisableEntities.Length);

			ISO iso = new ISO("Steel");
			doc.Add(iso);
			iso.Initialize(doc.InitialConvertFactor);
			Console.WriteLine("Steel default E [N/mm^2]: " + iso.YoungsModulus.Value);
			iso.YoungsModulus = new Variable("E1*2");
			// E1 changes after the expression is set, so the next print shows whether the modulus
			// follows the variable.
			dv.Variable = new Variable(220000.0);
			Console.WriteLine("Steel E = E1*2: " + iso.YoungsModulus.Value);
			CADOperation.SetShearModulus(iso, true, "8.0e4");
			doc.HistoryManager.Undo();
			// RedoNames[0] reads the first redo entry, so this line throws unless the undo left
			// one there.
			Console.WriteLine("Undone '" + doc.HistoryManager.RedoNames[0] + "': G = " + iso.ShearModulus.Value);

			DesignPoint p = new DesignPoint("P1");
			doc.Add(p);
			DesignFrame frame = new DesignFrame("F1");
			doc.Add(frame);
			frame.Transformation = new TransformPointAndOrientation(new PointLink(p), new OrientationMatrix(new OMatrix()));
			TMatrix move = new TMatrix();
			move.Position = new Vector(10, 0, 0);
			((ITransformable)p).Transform(move);
			Console.WriteLine("Frame follows P1 to: " + frame.Position);

			SymmetricManager.SetSymmetricDictionary(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Symmetric"));
			doc.UseSymmetric = true;
			doc.SymmetricPlane = Plane.YZ;
			DesignPoint left = new DesignPoint("Q:L");
			doc.Add(left);
			left.Point = new PointExpression(1, 2, 3);
			SymmetricManager pair = new SymmetricManager(left, doc);
			doc.Add(pair);
			Console.WriteLine("Mirror of Q:L across YZ: " + ((DesignPoint)pair.Right).Position);
		}
	}
}
