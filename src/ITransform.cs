namespace IXRANEX.Managed
{
	/// <summary>
	/// Something with a placement.
	/// </summary>
	public interface ITransform
	{
		TMatrix TransformationMatrix { get; }
	}
}
