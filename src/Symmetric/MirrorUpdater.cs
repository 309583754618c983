namespace IXRANEX.Managed.Symmetric
{
	/// <summary>
	/// Updater of the design entities (points, frames, variables): the twin takes the other side's
	/// name, joins the document when it is new, then binds to the original through the mirror
	/// across the symmetry plane (a point is mirrored, a frame's placement is mirrored, a variable
	/// copies the expression).
	/// </summary>
	public class MirrorUpdater : ISymmetricUpdater
	{
		/// <summary>
		/// Keeps nothing: one instance serves every manager.
		/// </summary>
		public void Initialize(SymmetricManager manager)
		{
		}

		/// <summary>
		/// False when either side is not a named interface object.
		/// </summary>
		public bool Update(ObjectBase tool, ObjectBase target, SymmetricType symType, Plane symPlane, Document doc)
		{
			INamed namedTool = tool as INamed;
			INamed namedTarget = target as INamed;
			IInterface itfTool = tool as IInterface;
			IInterface itfTarget = target as IInterface;
			if (null == namedTool || null == namedTarget || null == itfTool || null == itfTarget)
				return false;

			// A clone still carries the original's name.
			namedTarget.Name = INamedImpl.MakeOppositeSymmetricName(namedTool.Name);
			if (null == target.Document)
				doc.Add(target);

			itfTarget.BindInterface(GetMirror(symPlane), null, itfTool);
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
