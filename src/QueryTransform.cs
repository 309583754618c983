using System.Collections.Generic;

namespace IXRANEX.Managed
{
	/// <summary>
	/// Sorts the objects a move reaches: single objects, parameterised ones, and symmetric
	/// managers with or without parameters. Each category is a list.
	/// </summary>
	public class QueryTransform
	{
		public List<object> Single { get; } = new List<object>();

		public List<object> SingleParam { get; } = new List<object>();

		public List<object> Sym { get; } = new List<object>();

		public List<object> SymParam { get; } = new List<object>();

		public void AddData(object category, object ob)
		{
			List<object> lst = (List<object>)category;
			if (!lst.Contains(ob))
				lst.Add(ob);
		}
	}
}
