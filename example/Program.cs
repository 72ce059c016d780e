using System;

/// <summary>
/// The example: builds the scene on a phone- or pad-sized screen, runs the first frame (Shell's
/// start), then reads commands from standard input, one a line.
/// Usage: Example [--phone|--pad] [--android]: the Android build starts with the loader scene.
/// </summary>
public static class Program
{
	/// <summary>The MailChimp API stand-in on loopback that MailChimp posts to (unless MAILCHIMP_API_URL points elsewhere).</summary>
	public static MailChimpServer MailChimp = new MailChimpServer();

	public static int Main(string[] args)
	{
		bool pad = false, android = false;
		foreach (string arg in args)
		{
			if (arg == "--pad")
				pad = true;
			else if (arg == "--phone")
				pad = false;
			else if (arg == "--android")
				android = true;
			else
			{
				Console.Error.WriteLine("usage: Example [--phone|--pad] [--android] < commands");
				return 2;
			}
		}
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MAILCHIMP_API_URL")))
			Environment.SetEnvironmentVariable("MAILCHIMP_API_URL", MailChimp.Start());
		Scene.SetScreen(pad);
		if (android)
		{
			UnityEngine.Application.SetPlatform(UnityEngine.RuntimePlatform.Android);
			Scene.BuildLoader();
		}
		else
			Scene.Build();
		InControl.InputManager.Setup();
		Host host = new Host(Console.Out);
		host.Frame();
		host.Run(Console.In);
		MailChimp.Stop();
		return 0;
	}
}
