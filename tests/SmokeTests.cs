using Xunit;

public class SmokeTests
{
	[Fact]
	public void ShellStartsTheGameModel()
	{
		TestWorld.Open();
		Assert.NotNull(Shell.Instance.Game);
	}
}
