using System;
using Xunit;

public class ZDebugTests
{
	[Fact]
	public void AssertPassesATrueConditionAndThrowsOnAFalseOne()
	{
		ZDebug.Assert(true, "holds");
		Assert.Throws<Exception>(() => ZDebug.Assert(false, "broken"));
	}
}
