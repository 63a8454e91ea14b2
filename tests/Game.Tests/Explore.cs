using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class Explore
{
	readonly ITestOutputHelper output;
	public Explore(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Look()
	{
		var err = new System.IO.StringWriter(); System.Console.SetError(err);
		try { Menu.Open(); } finally { output.WriteLine(err.ToString()); }
		output.WriteLine(Menu.Do("show"));
		foreach (string c in System.IO.File.ReadAllLines("/tmp/shop-cmds.txt"))
			output.WriteLine("> " + c + "\n" + Program.Command(c) + err.GetStringBuilder().ToString()); 
	}
}
