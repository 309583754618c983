namespace IXRANEX.Managed.Symmetric
{
	/// <summary>
	/// Updater of the design entities (points, frames, variables): the twin takes the other side's
	/// name, joins the document through the manager when it is new, then binds to the original
	/// through the mirror across the symmetry plane (a point is mirrored, a frame's placement is
	/// mirrored, a variable copies the expression).
	/// </summary>
	public class MirrorUpdater : ISymmetricUpdater
	{
		/// <summary>
		/// The manager whose update runs now: the one Initialize was last given.
		/// </summary>
		private SymmetricManager m_manager;

		/// <summary>
		/// One instance serves every manager; each update starts here. A NonSymmetric manager only
		/// renames the twin.
		/// </summary>
		public void Initialize(SymmetricManager manager)
		{
			m_manager = manager;
			manager.dgOnlyUpdateName = UpdateName;
		}

		/// <summary>
		/// False when either side is not a named interface object.
		/// </summary>
		public bool Update(ObjectBase tool, ObjectBase target, SymmetricType symType, Plane symPlane, Document doc)
		{
			if (!(tool is INamed) || !(target is INamed) || !(tool is IInterface) || !(target is IInterface))
				return false;

			// A clone still carries the original's name.
			UpdateName(tool, target, symType, symPlane, doc);
			if (null == target.Document)
				m_manager.UpdateAssembly(doc, target);

			((IInterface)target).BindInterface(GetMirror(symPlane), null, (IInterface)tool);
			// The mirrored axes are left-handed: the twin keeps the mirrored Z and X, and Y = Z x X,
			// the order of OrientationTwoDirections.
			DesignFrame frame = target as DesignFrame;
			if (null != frame)
			{
				TMatrix mat = frame.TransformationMatrix;
				mat.SetOrientation(Plane.ZX, mat[Coordinate.Z], mat[Coordinate.X]);
				frame.TransformationMatrix = mat;
			}
			return true;
		}

		/// <summary>
		/// The twin takes the other side's name of the original; nothing else changes.
		/// </summary>
		private static bool UpdateName(ObjectBase tool, ObjectBase target, SymmetricType symType, Plane symPlane, Document doc)
		{
			((INamed)target).Name = INamedImpl.MakeOppositeSymmetricName(((INamed)tool).Name);
			return true;
		}

		/// <summary>
		/// The reflection across the plane: the axis normal to it changes sign.
		/// </summary>
		public static TMatrix GetMirror(Plane plane)
		{
			double[] arr = new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
			int axis = (Plane.YZ == plane) ? 0 : (Plane.ZX == plane) ? 1 : 2;
			arr[4 * axis] = -1;
			return new TMatrix(arr);
		}
	}
}
