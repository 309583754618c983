using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace IXRANEX.Managed
{
	/// <summary>
	/// A number given as text: a plain number or an arithmetic expression (+ - * / ^, parentheses,
	/// unary minus) whose names are design variables of the owner's document. Numbers are read
	/// as double.ToString() writes them in the current culture ('.' is taken as well).
	/// </summary>
	[Serializable]
	public class Variable : Expression
	{
		private string m_strValue;

		private double m_dValue;

		/// <summary>
		/// True when the names of the text are linked (or there are none).
		/// </summary>
		private bool m_bResolved;

		/// <summary>
		/// The design variables the text names, by name.
		/// </summary>
		private Dictionary<string, Link<ObjectBase, Update, Update, None>> m_dicLink;

		[NonSerialized]
		private bool m_bUpdating;

		/// <summary>
		/// For XmlSerializer, which then sets String.
		/// </summary>
		public Variable()
			: this(0.0)
		{
		}

		public Variable(double dValue)
		{
			m_dValue = dValue;
			m_strValue = dValue.ToString();
			m_bResolved = true;
		}

		/// <summary>
		/// Names are looked up once the variable has an owner in a document.
		/// </summary>
		public Variable(string strValue)
		{
			String = strValue;
		}

		/// <summary>
		/// Setting re-links the names, re-evaluates and raises DimensionChanged when the value
		/// changed. A text that is no expression throws FormatException and changes nothing.
		/// </summary>
		public override string String
		{
			get
			{
				return m_strValue;
			}
			set
			{
				Parser.Evaluate(value, delegate(string strName) { return 0.0; });
				if (m_strValue != value)
					SetModified();
				m_strValue = value;
				ReleaseLinks();
				Refresh();
			}
		}

		/// <summary>
		/// The evaluated value; while a name is not found the last value stays.
		/// Setting makes it a plain number. Not in XML: String carries it there.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public double Value
		{
			get
			{
				if (!m_bResolved && Resolve())
					m_dValue = Evaluate();
				return m_dValue;
			}
			set
			{
				if (m_dValue == value && IsSimpleValue)
					return;
				SetModified();
				ReleaseLinks();
				double dOld = m_dValue;
				m_dValue = value;
				m_strValue = value.ToString();
				m_bResolved = true;
				if (dOld != value)
					RaiseDimensionChanged();
			}
		}

		/// <summary>
		/// True when the text is a plain number.
		/// </summary>
		public bool IsSimpleValue
		{
			get
			{
				string str = m_strValue.Trim();
				int i = (0 < str.Length && ('-' == str[0] || '+' == str[0])) ? 1 : 0;
				return i < str.Length && str.Length == Parser.NumberEnd(str, i);
			}
		}

		/// <summary>
		/// While true, changes of the named design variables are ignored.
		/// </summary>
		public bool DontUpdateByReferenceObject { get; set; }

		/// <summary>
		/// A new owner may bring the document the names are found in.
		/// </summary>
		internal override void OwnerChanged()
		{
			if (!m_bResolved && null != m_strValue && Resolve())
				m_dValue = Evaluate();
		}

		/// <summary>
		/// True when the text names ob.
		/// </summary>
		internal bool Uses(object ob)
		{
			if (null == m_dicLink)
				return false;
			foreach (Link<ObjectBase, Update, Update, None> link in m_dicLink.Values)
			{
				if (link.Object == ob)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces every name strOldName of the text by strNewName and reads it again. It follows
		/// a rename, which undo tells again, so nothing is recorded.
		/// </summary>
		internal void Rename(string strOldName, string strNewName)
		{
			m_strValue = Parser.Rename(m_strValue, strOldName, strNewName);
			ReleaseLinks();
			Refresh();
		}

		/// <summary>
		/// A named design variable's change is followed, its rename or edit request passed on with
		/// it as sender, and its destruction told as DestroyType.Variable so the owner keeps the
		/// number.
		/// </summary>
		public override void LinkRequestUpdate(object objNotifier, LinkEventArgs arg)
		{
			if (Uses(objNotifier))
			{
				if (arg is DestroyEventArgs)
				{
					ReleaseLinks();
					raise_OnUpdate(this, new DestroyEventArgs(DestroyType.Variable));
				}
				else if (NotifyReason.DimensionChanged == arg.Reason)
				{
					if (!DontUpdateByReferenceObject && !m_bUpdating)
						Refresh();
				}
				else if (NotifyReason.NameChanged == arg.Reason || NotifyReason.EditRequest == arg.Reason)
				{
					if (NotifyReason.EditRequest == arg.Reason)
						m_dValue = Evaluate();
					raise_OnUpdate(objNotifier, arg);
				}
			}
			base.LinkRequestUpdate(objNotifier, arg);
		}

		/// <summary>
		/// Evaluates once the names are linked; raises DimensionChanged when the value changed.
		/// </summary>
		private void Refresh()
		{
			if (!Resolve())
				return;
			double dOld = m_dValue;
			m_dValue = Evaluate();
			if (dOld != m_dValue)
				RaiseDimensionChanged();
		}

		private void RaiseDimensionChanged()
		{
			m_bUpdating = true;
			try
			{
				raise_OnUpdate(this, new LinkEventArgs(NotifyReason.DimensionChanged));
			}
			finally
			{
				m_bUpdating = false;
			}
		}

		/// <summary>
		/// Links the names of the text to the design variables of the document; false while there
		/// is no document or a name is not found.
		/// </summary>
		private bool Resolve()
		{
			if (m_bResolved)
				return true;
			List<string> lstName = new List<string>();
			Parser.Evaluate(m_strValue, delegate(string strName)
			{
				if (!lstName.Contains(strName))
					lstName.Add(strName);
				return 0.0;
			});
			List<ObjectBase> lstFound = new List<ObjectBase>();
			if (0 < lstName.Count)
			{
				Document doc = Document;
				if (null == doc)
					return false;
				foreach (string strName in lstName)
				{
					ObjectBase ob = doc.Find(INamedImpl.NameSeperator + strName);
					if (!(ob is IVariable) || ObjectStateType.DELETE == ob.ObjectState)
						return false;
					lstFound.Add(ob);
				}
				m_dicLink = new Dictionary<string, Link<ObjectBase, Update, Update, None>>();
				for (int i = 0; i < lstName.Count; i++)
					m_dicLink[lstName[i]] = new Link<ObjectBase, Update, Update, None>(this, lstFound[i]);
			}
			m_bResolved = true;
			return true;
		}

		private void ReleaseLinks()
		{
			if (null != m_dicLink)
			{
				foreach (Link<ObjectBase, Update, Update, None> link in m_dicLink.Values)
					link.Release();
				m_dicLink = null;
			}
			m_bResolved = false;
		}

		private double Evaluate()
		{
			return Parser.Evaluate(m_strValue, delegate(string strName)
			{
				return ((IVariable)m_dicLink[strName].Object).Value;
			});
		}

		/// <summary>
		/// Reads the expression text by recursive descent.
		/// </summary>
		private sealed class Parser
		{
			private readonly string m_str;

			private readonly Func<string, double> m_lookup;

			private int m_i;

			private Parser(string str, Func<string, double> lookup)
			{
				m_str = str;
				m_lookup = lookup;
			}

			/// <summary>
			/// The value of the text, names given by lookup; throws FormatException.
			/// </summary>
			public static double Evaluate(string str, Func<string, double> lookup)
			{
				Parser p = new Parser(str, lookup);
				double d = p.Sum();
				p.SkipSpace();
				if (p.m_i < str.Length)
					throw new FormatException("Unexpected '" + str[p.m_i] + "' in \"" + str + "\".");
				return d;
			}

			/// <summary>
			/// The end of the number that starts at i (i when there is none).
			/// </summary>
			public static int NumberEnd(string str, int i)
			{
				string strSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
				int j = DigitsEnd(str, i);
				int nDigits = j - i;
				int nSep = SeparatorLength(str, j, strSep);
				if (0 < nSep)
				{
					int k = DigitsEnd(str, j + nSep);
					if (0 < nDigits || j + nSep < k)
					{
						nDigits += k - j - nSep;
						j = k;
					}
				}
				if (0 == nDigits)
					return i;
				if (j < str.Length && ('e' == str[j] || 'E' == str[j]))
				{
					int k = j + 1;
					if (k < str.Length && ('-' == str[k] || '+' == str[k]))
						k++;
					int m = DigitsEnd(str, k);
					if (k < m)
						j = m;
				}
				return j;
			}

			/// <summary>
			/// The end of the name that starts at i (i when there is none).
			/// </summary>
			public static int NameEnd(string str, int i)
			{
				if (i >= str.Length || !(char.IsLetter(str[i]) || '_' == str[i]))
					return i;
				int j = i + 1;
				while (j < str.Length && (char.IsLetterOrDigit(str[j]) || '_' == str[j] || '.' == str[j] || ':' == str[j]))
					j++;
				return j;
			}

			/// <summary>
			/// The text with each name strOld replaced by strNew; numbers and the rest are kept.
			/// </summary>
			public static string Rename(string str, string strOld, string strNew)
			{
				StringBuilder sb = new StringBuilder();
				int i = 0;
				while (i < str.Length)
				{
					int j = NumberEnd(str, i);
					if (j == i)
						j = NameEnd(str, i);
					if (j == i)
					{
						sb.Append(str[i]);
						i++;
						continue;
					}
					string strToken = str.Substring(i, j - i);
					sb.Append(strToken == strOld ? strNew : strToken);
					i = j;
				}
				return sb.ToString();
			}

			private static int DigitsEnd(string str, int i)
			{
				while (i < str.Length && str[i] >= '0' && str[i] <= '9')
					i++;
				return i;
			}

			private static int SeparatorLength(string str, int i, string strSep)
			{
				if (i < str.Length && '.' == str[i])
					return 1;
				if (0 < strSep.Length && i + strSep.Length <= str.Length && 0 == string.CompareOrdinal(str, i, strSep, 0, strSep.Length))
					return strSep.Length;
				return 0;
			}

			private void SkipSpace()
			{
				while (m_i < m_str.Length && char.IsWhiteSpace(m_str[m_i]))
					m_i++;
			}

			private bool Eat(char c)
			{
				SkipSpace();
				if (m_i < m_str.Length && c == m_str[m_i])
				{
					m_i++;
					return true;
				}
				return false;
			}

			private double Sum()
			{
				double d = Product();
				while (true)
				{
					if (Eat('+'))
						d += Product();
					else if (Eat('-'))
						d -= Product();
					else
						return d;
				}
			}

			private double Product()
			{
				double d = Unary();
				while (true)
				{
					if (Eat('*'))
						d *= Unary();
					else if (Eat('/'))
						d /= Unary();
					else
						return d;
				}
			}

			/// <summary>
			/// Unary minus binds looser than '^', which is right-associative: -2^2 is -4.
			/// </summary>
			private double Unary()
			{
				if (Eat('-'))
					return -Unary();
				if (Eat('+'))
					return Unary();
				double d = Primary();
				if (Eat('^'))
					return Math.Pow(d, Unary());
				return d;
			}

			private double Primary()
			{
				if (Eat('('))
				{
					double d = Sum();
					if (!Eat(')'))
						throw new FormatException("Missing ')' in \"" + m_str + "\".");
					return d;
				}
				int nStart = m_i;
				int nEnd = NumberEnd(m_str, nStart);
				if (nStart < nEnd)
				{
					m_i = nEnd;
					return ParseNumber(m_str.Substring(nStart, nEnd - nStart));
				}
				nEnd = NameEnd(m_str, nStart);
				if (nStart < nEnd)
				{
					m_i = nEnd;
					return m_lookup(m_str.Substring(nStart, nEnd - nStart));
				}
				throw new FormatException("Number or name expected at " + nStart + " in \"" + m_str + "\".");
			}

			private static double ParseNumber(string str)
			{
				string strSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
				if ("." != strSep && 0 < strSep.Length)
					str = str.Replace(strSep, ".");
				return double.Parse(str, NumberStyles.Float, CultureInfo.InvariantCulture);
			}
		}
	}
}
