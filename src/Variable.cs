using System;
using System.Globalization;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A number given as text: a plain number or an arithmetic expression of design variables.
	/// </summary>
	[Serializable]
	public class Variable : Expression, IVariable
	{
		private string m_strValue;

		private double m_dValue;

		public Variable(double dValue)
		{
			m_dValue = dValue;
			m_strValue = dValue.ToString();
		}

		public Variable(string strValue)
		{
			String = strValue;
		}

		public override string String
		{
			get
			{
				return m_strValue;
			}
			set
			{
				m_strValue = value;
				m_dValue = double.Parse(value, NumberStyles.Float, CultureInfo.CurrentCulture);
			}
		}

		public double Value
		{
			get
			{
				return m_dValue;
			}
			set
			{
				if (m_dValue == value && IsSimpleValue)
					return;
				m_dValue = value;
				m_strValue = value.ToString();
				raise_OnUpdate(this, new LinkEventArgs(NotifyReason.DimensionChanged));
			}
		}

		public bool IsSimpleValue
		{
			get
			{
				double d;
				return double.TryParse(m_strValue, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
			}
		}

		public bool DontUpdateByReferenceObject { get; set; }

		string IVariable.GetFullName()
		{
			return m_strValue;
		}
	}
}
