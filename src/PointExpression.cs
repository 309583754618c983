using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A point whose coordinates are given as expressions.
	/// </summary>
	[Serializable]
	public class PointExpression : PointBase
	{
		private readonly Child<Variable, Update>[] m_xyz;

		public PointExpression()
			: this(0.0, 0.0, 0.0)
		{
		}

		public PointExpression(VectorBase v)
			: this(v.X, v.Y, v.Z)
		{
		}

		public PointExpression(double x, double y, double z)
		{
			m_xyz = new Child<Variable, Update>[]
			{
				new Child<Variable, Update>(this, new Variable(x)),
				new Child<Variable, Update>(this, new Variable(y)),
				new Child<Variable, Update>(this, new Variable(z)),
			};
		}

		public override VectorBase Value
		{
			get { return new Vector(m_xyz[0].Object.Value, m_xyz[1].Object.Value, m_xyz[2].Object.Value); }
		}

		/// <summary>
		/// Reads the text VectorBase.ToString() writes: three expressions separated by ", ".
		/// </summary>
		public void Set(string strValue)
		{
			string[] parts = strValue.Split(new string[] { ", " }, StringSplitOptions.None);
			if (3 != parts.Length)
				throw new FormatException(strValue);
			for (int i = 0; i < 3; i++)
				m_xyz[i].Object = new Variable(parts[i].Trim());
		}

		public void ChangeExpresstionForDV(string strOldName, string strNewName)
		{
		}
	}
}
