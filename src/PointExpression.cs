using System;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A point whose coordinates are given as expressions that may name design variables.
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
		/// True when a coordinate names ob.
		/// </summary>
		public override bool IsUsed(object ob)
		{
			foreach (Child<Variable, Update> child in m_xyz)
			{
				if (child.Object.Uses(ob))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Reads the text VectorBase.ToString() writes: three expressions separated by ", ".
		/// A text that does not read leaves the point as it was. One undo step.
		/// </summary>
		public void Set(string strValue)
		{
			string[] parts = strValue.Split(new string[] { ", " }, StringSplitOptions.None);
			if (3 != parts.Length)
				throw new FormatException(strValue);
			Variable[] vars = new Variable[3];
			for (int i = 0; i < 3; i++)
				vars[i] = new Variable(parts[i].Trim());
			History.HistoryManager.RunStep(null, null, delegate
			{
				for (int i = 0; i < 3; i++)
				{
					Variable old = m_xyz[i].Object;
					m_xyz[i].Object = vars[i];
					old.DestroyObject();
				}
			});
		}

		/// <summary>
		/// Renames the design variable strOldName to strNewName in the coordinate texts, then
		/// reads them again; ("", "") only reads them again.
		/// </summary>
		public void ChangeExpresstionForDV(string strOldName, string strNewName)
		{
			foreach (Child<Variable, Update> child in m_xyz)
			{
				Variable var = child.Object;
				if (string.IsNullOrEmpty(strOldName))
					var.String = var.String;
				else
					var.Rename(strOldName, strNewName);
			}
		}

		/// <summary>
		/// A coordinate's change is raised with this point as sender; a design variable's rename
		/// or edit request is passed on with the design variable as sender. A coordinate whose
		/// design variable is destroyed keeps its number.
		/// </summary>
		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			DestroyEventArgs dArg = arg as DestroyEventArgs;
			if (null != dArg)
			{
				if (DestroyType.Variable == dArg.Type)
				{
					foreach (Child<Variable, Update> child in m_xyz)
					{
						if (child.Object == objNotifier)
							child.Object = new Variable(child.Object.Value);
					}
				}
			}
			else if (NotifyReason.DimensionChanged == arg.Reason && objNotifier is Variable)
			{
				raise_OnUpdate(this, arg);
			}
			else if (NotifyReason.NameChanged == arg.Reason || NotifyReason.EditRequest == arg.Reason)
			{
				raise_OnUpdate(objNotifier, arg);
			}
			base.LinkRequestUpdate(objNotifier, arg);
		}
	}
}
