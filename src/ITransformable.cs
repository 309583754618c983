namespace IXRANEX.Managed
{
	/// <summary>
	/// Can be moved by a matrix.
	/// </summary>
	public interface ITransformable
	{
		void CanBeTransformed(QueryTransform query);
		void Transform(TMatrix matT);
	}
}
