/*
 * Holds a fixed rows-by-columns grid of Variable objects, each in a Child slot owned by this
 * container. The size is set once by a constructor, 6×6 by default, and every cell starts as
 * Variable(0). Cells can be read singly, as a 2-D array or as a flat row-major array, and written
 * singly or all at once. All values can also be read as one comma-separated string.
 */
using System;
using System.Text;
using System.Xml.Serialization;

using IXRANEX.Managed;
using IXRANEX.Managed.Utility;

namespace IXRANEX.Managed
{
    [Serializable]
    public class VariableMatrix : LinkContainer
    {
        /// <summary>
        /// Cell (i, j) lives at m_arMatrix[i, j]; m_nRow and m_nColumn match its dimensions.
        /// </summary>
        private Child<Variable, LinkContainer.Update>[,] m_arMatrix = null;

        private int m_nRow;
        private int m_nColumn;

        #region Construct Function

        public VariableMatrix()
        {
            m_nRow = 6;
            m_nColumn = 6;
            m_arMatrix = new Child<Variable, LinkContainer.Update>[m_nRow, m_nColumn];
            for (int i = 0; i < m_nRow; i++)
            {
                for (int j = 0; j < m_nColumn; j++)
                {
                    m_arMatrix[i, j] = new Child<Variable, LinkContainer.Update>(this);
                    m_arMatrix[i, j].Object = new Variable(0);
                }
            }
        }

        public VariableMatrix(int nRow, int nColumn)
        {
            m_nRow = nRow;
            m_nColumn = nColumn;
            m_arMatrix = new Child<Variable, LinkContainer.Update>[nRow, nColumn];
            for (int i = 0; i < m_nRow; i++)
            {
                for (int j = 0; j < m_nColumn; j++)
                {
                    m_arMatrix[i, j] = new Child<Variable, LinkContainer.Update>(this);
                    m_arMatrix[i, j].Object = new Variable(0);
                }
            }
        }
        #endregion

        #region Member Funcion
        public Variable[,] GetArray()
        {
            Variable[,] tempMatrix = new Variable[m_nRow, m_nColumn];
            for (int i = 0; i < m_nRow; i++)
            {
                for (int j = 0; j < m_nColumn; j++)
                {
                    tempMatrix[i, j] = m_arMatrix[i, j].Object;
                }
            }

            return tempMatrix;
        }

        /// <summary>
        /// Row-major: cell (i, j) sits at index i * columns + j, so (2, 3) in a 6×6 matrix is index
        /// 15. The setter reads rows × columns items in that order; a shorter array throws
        /// IndexOutOfRangeException and extra items are ignored.
        /// </summary>
        public Variable[] Matrix
        {
            get
            {
                Variable[] tempMatrix = new Variable[m_nRow * m_nColumn];
                int n = 0;
                for (int i = 0; i < m_nRow; i++)
                {
                    for (int j = 0; j < m_nColumn; j++)
                    {
                        tempMatrix[n] = m_arMatrix[i, j].Object;
                        n++;
                    }
                }
                return tempMatrix;
            }
            set
            {
                int n = 0;
                for (int i = 0; i < m_nRow; i++)
                {
                    for (int j = 0; j < m_nColumn; j++)
                    {
                        m_arMatrix[i, j].Object = value[n];
                        n++;
                    }
                }
            }
        }

        /// <summary>
        /// Row or column at or past the size gives null; negative indices are not checked and throw
        /// IndexOutOfRangeException.
        /// </summary>
        public Variable GetVariable(int nRow, int nColumn)
        {
            if (nRow >= m_nRow)
            {
                return null;
            }
            else if (nColumn >= m_nColumn)
            {
                return null;
            }
            else
                return m_arMatrix[nRow, nColumn].Object;
        }

        /// <summary>
        /// Indices at or past the size are silently ignored; negative ones throw.
        /// </summary>
        public void SetData(Variable value, int nRow, int nColumn)
        {
            if (nRow >= m_nRow)
            {
                return;
            }
            else if (nColumn >= m_nColumn)
            {
                return;
            }
            else
            {
                Child<Variable, LinkContainer.Update> variable = new Child<Variable, LinkContainer.Update>(this);
                m_arMatrix[nRow, nColumn].Object = value;
            }
        }

        /// <summary>
        /// Joins the values row-major with ", " and cuts the trailing separator, so a 2×2 of zeros
        /// gives "0, 0, 0, 0". A matrix with no cells makes Substring throw, as the length would be
        /// -2.
        /// </summary>
        public string GetAllValue()
        {
            string str = string.Empty;
            StringBuilder strValue = new StringBuilder();
            for (int i = 0; i < m_nRow; i++)
            {
                for (int j = 0; j < m_nColumn; j++)
                {
                    strValue.AppendFormat("{0}, ", m_arMatrix[i, j].Object.Value);
                }
            }
            str = strValue.ToString();
            return str.Substring(0, str.Length - 2);
        }
        #endregion
    }

}
