using System;
using IXRANEX.Managed;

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

			Document3D doc = new Document3D();
			doc.SimulationConfiguration = new SimulationConfiguration();
			DesignVariable dv = new DesignVariable("DV1");
			doc.Add(dv);
			dv.Enabled = false;
			Console.WriteLine(dv.FullName + " enabled: " + dv.Enabled + ", disabled entities: " + doc.SimulationConfiguration.DisableEntities.Length);
		}
	}
}
