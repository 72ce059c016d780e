/*
 * Drives the newsletter sign-up overlay against a local MailChimpServer whose address is passed
 * through the MAILCHIMP_API_URL environment variable. Each test opens the world, starts the server
 * and marks the network reachable. It then fills the fields through click, type and done, and
 * reads the overlay's visibility, buttons, message and background colour. The server's member list
 * for the configured list ID shows what was actually subscribed. WaitFor allows one frame and then
 * requires its condition.
 */
using System;
using UnityEngine;
using FirstStrike.UI.Overlays;
using Xunit;

/// <summary>The newsletter sign-up against the MailChimp server stand-in.</summary>
public class NewsletterTests
{
	static MailChimpSignupOverlay Open(out Host host, MailChimpServer server)
	{
		host = TestWorld.Open();
		// server.Start returns the URL the overlay calls. Setting reachability to LAN keeps the
		// overlay off its offline path.
		Environment.SetEnvironmentVariable("MAILCHIMP_API_URL", server.Start());
		Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		return Host.Find("MailChimpSignupOverlay").GetComponent<MailChimpSignupOverlay>();
	}

	static void Fill(Host host, string field, string text)
	{
		// The click opens the field's keyboard, type enters the text and done closes the keyboard.
		host.Execute("click " + field);
		host.Execute("type " + text);
		host.Execute("done");
	}

	/// <summary>One frame: as in Unity, the near server's answer is there by the next frame, on every run.</summary>
	static void WaitFor(Host host, Func<bool> done)
	{
		host.Wait(Host.FrameTime);
		Assert.True(done());
	}

	static GameObject HiddenMenu(MailChimpSignupOverlay overlay)
	{
		// Returns the menu at index 5 of the Menuswitcher's vector parents. The tests expect it
		// hidden while the overlay shows and shown again after a successful sign-up.
		return overlay.GetComponentInParent<Menuswitcher>().vectorparents[5];
	}

	[Fact]
	public void SignUpSubscribesAndARepeatShowsTheServersMessage()
	{
		using var server = new MailChimpServer();
		MailChimpSignupOverlay overlay = Open(out Host host, server);
		host.Execute("send MailChimpSignupOverlay Show");
		Assert.True(overlay.IsVisible);
		Assert.False(HiddenMenu(overlay).activeSelf);

		// The field mirrors the keyboard, lower-cased, while it is open.
		host.Execute("click Do_FirstNamePress_");
		host.Execute("type Ada");
		Assert.Equal("ada", overlay.signupFirstName.text);
		host.Execute("done");
		Fill(host, "Do_LastNamePress_", "Lovelace");
		Fill(host, "Do_EMailPress_", "Ada@Example.org");

		Assert.True(overlay.buttonOk.SimulateClick());
		// Both buttons stay off while the sign-up is being sent.
		Assert.False(overlay.buttonOk.enabled);
		Assert.False(overlay.buttonCancel.enabled);
		Assert.Equal("sending your sign-up...", overlay.responseMessage.text);
		WaitFor(host, () => !overlay.IsVisible);
		Assert.True(HiddenMenu(overlay).activeSelf);
		// On success the overlay is hidden and moved to x = 100.
		Assert.Equal(100f, overlay.transform.localPosition.x);
		MailChimpServer.Member member = Assert.Single(server.Members(Settings.MAILCHIMP_LIST_ID));
		// The server holds the address and names in lower case, as the fields showed them.
		Assert.Equal(("ada@example.org", "ada", "lovelace"), (member.EmailAddress, member.FirstName, member.LastName));

		// The form reopens with an empty e-mail field. Sending the same address again gives the
		// server's already-a-member message, keeps the overlay open until Close, and adds no
		// second member.
		host.Execute("send MailChimpSignupOverlay Show");
		Assert.Equal(string.Empty, overlay.signupEMail.text);
		Fill(host, "Do_EMailPress_", "ada@example.org");
		host.Execute("click Do_MCOk_");
		WaitFor(host, () => overlay.buttonCloseInResponse.enabled);
		Assert.Contains("already a list member", overlay.responseMessage.text);
		Assert.True(overlay.IsVisible);
		host.Execute("click Do_MCClose_");
		Assert.False(overlay.IsVisible);
		Assert.Single(server.Members(Settings.MAILCHIMP_LIST_ID));
	}

	[Fact]
	public void AnInvalidAddressTurnsTheBackgroundRedAndSendsNothing()
	{
		using var server = new MailChimpServer();
		MailChimpSignupOverlay overlay = Open(out Host host, server);
		host.Execute("send MailChimpSignupOverlay Show");
		Fill(host, "Do_EMailPress_", "not-an-email");
		host.Execute("click Do_MCOk_");
		host.Wait(0.5f);
		// A pure red background marks the invalid address. Nothing is logged as subscribing, and
		// the server holds no member.
		Assert.Equal(new Color(1f, 0f, 0f), overlay.bgEmailButton.color);
		Assert.True(overlay.IsVisible);
		Assert.True(overlay.signupGroup.activeSelf);
		Assert.False(TestWorld.Logged("MailChimp: subscribing"));
		Assert.Empty(server.Members(Settings.MAILCHIMP_LIST_ID));

		// Cancel, then a fresh form: empty and no longer red.
		host.Execute("click Do_MCCancel_");
		host.Execute("send MailChimpSignupOverlay Show");
		Assert.Equal(string.Empty, overlay.signupEMail.text);
		Assert.Equal(Color.white, overlay.bgEmailButton.color);
	}

	[Theory]
	[InlineData(true, "no internet connection")]
	[InlineData(false, "your api key may be invalid")]
	public void AnErrorShowsItsMessageUntilClosed(bool offline, string message)
	{
		using var server = new MailChimpServer();
		MailChimpSignupOverlay overlay = Open(out Host host, server);
		// A different key on the server makes the online case fail with the API-key message.
		server.ApiKey = "another key";
		try
		{
			// Offline, the error shows as soon as the overlay opens, without any sending.
			if (offline)
				host.Execute("net off");
			host.Execute("send MailChimpSignupOverlay Show");
			if (!offline)
			{
				Fill(host, "Do_EMailPress_", "ada@example.org");
				host.Execute("click Do_MCOk_");
				WaitFor(host, () => overlay.buttonCloseInResponse.enabled);
			}
			Assert.Contains(message, overlay.responseMessage.text);
			Assert.False(overlay.signupGroup.activeSelf);
			Assert.True(overlay.buttonCloseInResponse.enabled);
			host.Execute("click Do_MCClose_");
			Assert.False(overlay.IsVisible);
			Assert.True(overlay.signupGroup.activeSelf);
			Assert.Empty(server.Members(Settings.MAILCHIMP_LIST_ID));
		}
		finally
		{
			// Restores reachability in finally, because net off changed it.
			Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		}
	}
}
