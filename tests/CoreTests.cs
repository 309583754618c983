using System;
using Xunit;

namespace IXRANEX.Managed.Tests
{
	public class CoreTests
	{
		[Fact]
		public void VariableMatrixReadsWritesAndIgnoresOutOfRange()
		{
			VariableMatrix m = new VariableMatrix(2, 2);
			Assert.Equal("0, 0, 0, 0", m.GetAllValue());
			m.SetData(new Variable(5.0), 1, 0);
			Assert.Equal("0, 0, 5, 0", m.GetAllValue());
			Assert.Null(m.GetVariable(2, 0));
		}
	}
}
