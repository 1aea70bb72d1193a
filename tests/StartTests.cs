/*
 * Checks that a fresh start shows the logo, the ball and the menu, with PLAY appearing within a
 * second and x0 shown.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsTheMenuOverTheField()
	{
		Isolated.NewDataFolder();
		Isolated.Run(Start);
	}

	private static void Start()
	{
		Phone phone = new Phone();
		string screen = string.Join("\n", phone.Screen());

		Assert.Contains("sprite Logo", screen);
		Assert.True(phone.WaitFor(() => phone.Shows("PLAY"), 1));
		Assert.True(phone.Shows("MENU"));
		Assert.True(phone.Shows("x0"));
		Assert.Contains("sprite Balls/Ball", screen);
	}
}
