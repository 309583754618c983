using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Analysis level settings of the mesh-free solver.
	/// </summary>
	[Serializable]
	public class MeshFreeAnalysisLevelGroup
	{
	}
}
