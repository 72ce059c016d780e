/*
 * Checks the intro rocket launcher, the logo, the scene's rotating and spawned effects, the editor
 * marker tools, the easing functions and the Unix timestamp helpers. Scene tests open the world
 * through the test host, advance it by frames or seconds and find objects by name or type.
 * Destroyed Unity objects compare equal to null, which the tests use to check that stages,
 * explosions and intro rockets are cleaned up. The time-zone test changes the process's TZ
 * variable and puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The intro and the effect scripts.</summary>
public class EffectsTests
{
	/// <summary>
	/// Creates a named object at the given position with a MeshRenderer, then adds T and returns
	/// it.
	/// </summary>
	static T Make<T>(string name, Vector3 position) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<T>();
	}

	[Fact]
	public void TheIntroFiresBetweenNationsEveryThreeToSixSecondsAndResetClearsIt()
	{
		Host host = TestWorld.Open();
		Transform launcher = UnityEngine.Object.FindObjectOfType<IntroRocketLauncher>().transform;
		var nations = UnityEngine.Object.FindObjectsOfType<NationView>().Select(n => n.transform.position).ToList();
		var seen = new HashSet<Weapon>();
		var times = new List<float>();
		// Over 600 frames each new Weapon under the launcher is recorded once, through the
		// HashSet, with the time it was first seen.
		for (int frame = 0; frame < 600; frame++)
		{
			foreach (Weapon w in launcher.GetComponentsInChildren<Weapon>())
				if (seen.Add(w))
				{
					times.Add(frame * Host.FrameTime);
					Assert.True(w.IsDummy);
					Assert.Contains(nations, p => (p - w.TargetPoint).magnitude < 0.01f);
				}
			host.Frame();
		}
		// Launches 3 to 6 s apart over 600 frames allow 4 to 7 of them; the upper gap bound adds
		// one frame because weapons are only sampled once per frame.
		Assert.InRange(times.Count, 4, 7);
		for (int i = 1; i < times.Count; i++)
			Assert.InRange(times[i] - times[i - 1], 3f - 0.01f, 6f + Host.FrameTime + 0.01f);

		var said = new System.IO.StringWriter();
		// The new host writes its messages to said, so a failing check shows what the commands
		// printed.
		host = new Host(said);
		// The intro rockets still in flight are captured before two games are started in a row,
		// and each must be destroyed by then.
		Weapon[] flying = launcher.GetComponentsInChildren<Weapon>();
		host.Execute("start USA Russia");
		host.Execute("start China Iran");
		Assert.NotEmpty(flying);
		Assert.All(flying, w => Assert.True(w == null, said.ToString()));
	}

	[Fact]
	public void TheLogoShowsFastForwardedAndHides()
	{
		TestWorld.Open();
		LogoController logo = UnityEngine.Object.FindObjectOfType<LogoController>();
		Animation anim = logo.GetComponent<Animation>();
		// A 2 s clip named LogoIn is assigned so the test can query its playing state and time.
		anim.clip = new AnimationClip { name = "LogoIn", length = 2f };
		GameObject container = logo.transform.GetChild(0).gameObject;
		logo.HideLogo();
		Assert.False(container.activeSelf);
		logo.ShowLogo(true);
		Assert.True(container.activeSelf && anim.IsPlaying("LogoIn"));
		// ShowLogo(true) leaves the clip at its end (normalized time 1); HideLogo stops it and
		// rewinds it to 0.
		Assert.Equal(1f, anim["LogoIn"].normalizedTime);
		logo.HideLogo();
		Assert.False(container.activeSelf || anim.isPlaying);
		Assert.Equal(0f, anim["LogoIn"].normalizedTime);
	}

	[Fact]
	public void TheScenesEffectsRunAndTheGameSpawnsStagesExplosionsAndExpanders()
	{
		Host host = TestWorld.Open();
		// Intro launches are switched off so their rockets do not mix with the game's.
		UnityEngine.Object.FindObjectOfType<IntroRocketLauncher>().launching = false;
		Assert.False(Host.Find("Quit").activeSelf);
		Assert.True(Host.Find("Share").activeSelf && TestWorld.Logged("Current tk2d-Resolution: 1x"));
		Shell.Instance.Menuswitcher.SwitchMenu("Credits");
		host.Wait(2f);
		// After the 2 s wait, Credits stands at 1 degree about z, Clouds at 2 about y and the
		// satellite's parent at 10 about y; the satellite faces the globe's centre and the USA
		// progress bar faces the camera.
		Assert.Equal(1f, Host.Find("Credits").transform.eulerAngles.z, 1);
		Assert.Equal(2f, Host.Find("Clouds").transform.localEulerAngles.y, 1);
		Transform satellite = Host.Find("Satellite").transform;
		Assert.Equal(10f, satellite.parent.eulerAngles.y, 0);
		Assert.True(Vector3.Angle(satellite.forward, -satellite.position) < 0.5f);
		Assert.True(Vector3.Angle(Host.Find("USA/Progressbar").transform.forward, -Camera.main.transform.forward) < 0.5f);

		host.Start(new[] { "USA", "Brasil" });
		Models.NationModel usa = TestWorld.Nation("USA"), canada = TestWorld.Nation("Canada"), brasil = TestWorld.Nation("Brasil"), argentina = TestWorld.Nation("Argentina");
		// An expansion with zero delay spawns an Expander under Canada whose arrow sits within 1.5
		// units of the midpoint between the two nations.
		canada.ExpandTo(null, argentina, 0f);
		Vector3 arrow = canada.Transform.Find("Expander(Clone)/Arrow").position;
		Assert.True((arrow - Vector3.Lerp(canada.Position, argentina.Position, 0.5f)).magnitude < 1.5f);

		usa.RequestBuild(null, Weapon.WeaponType.Cruise);
		// Waits the first build time plus 0.2 s so the cruise weapon is ready before launch.
		host.Wait(Models.NationArsenal.BUILD_TIME[0] + 0.2f);
		usa.RequestRocketLaunch(null, brasil.Position, brasil);
		// The stage spawns at the USA's position; 1 s later it is 1 unit inside the globe radius,
		// and 2.2 s after launch it is gone.
		Transform stage = UnityEngine.Object.FindObjectsOfType<Rocket_fadeintoNothingness>().Single(s => s.transform.position == usa.Position).transform;
		host.Wait(1f);
		Assert.Equal(Scene.GlobeRadius - 1f, stage.position.magnitude, 1);
		host.Wait(1.2f);
		Assert.True(stage == null);
		host.Wait(6f);
		// The explosion at Brasil is checked while its scale is between 1.5 and 5, then must be
		// destroyed 1 s later.
		Transform blast = UnityEngine.Object.FindObjectsOfType<sclaeanddestroy>().Single(b => b.transform.position == brasil.Position).transform;
		Assert.InRange(blast.localScale.x, 1.5f, 5f);
		host.Wait(1f);
		Assert.True(blast == null);
	}

	[Fact]
	public void TheEditorToolsNameAndTurnTheirMarkers()
	{
		Host host = TestWorld.Open();
		citymanager manager = new GameObject("Cities").AddComponent<citymanager>();
		manager.allcities = new[] { Make<city>("Paris", new Vector3(10f, 0f, 0f)), Make<city>("Rome", new Vector3(0f, 10f, 0f)) };
		// Two "temp"-tagged markers are matched in order with the two cities.
		var marks = Enumerable.Range(0, 2).Select(i => Make<tk2dSprite>("Mark" + i, Vector3.zero).gameObject).ToArray();
		foreach (GameObject m in marks)
			m.tag = "temp";
		new GameObject("Assign").AddComponent<assignacitysprite>().manag = manager;
		// One frame lets the assigner name marker i "CTY_" plus city i's name, move it to that
		// city and set the city's citysprite to the marker's sprite.
		host.Frame();
		Assert.Equal(new[] { "CTY_Paris", "CTY_Rome" }, marks.Select(m => m.name));
		Assert.Equal(new Vector3(0f, 10f, 0f), marks[1].transform.position);
		Assert.Same(marks[0].GetComponent<tk2dSprite>(), manager.allcities[0].citysprite);

		// lookatcore turns the tagged markers to its target.
		lookatcore look = new GameObject("Look").AddComponent<lookatcore>();
		// The target sits at the origin, so a marker facing minus its own position is facing the
		// target.
		look.target = new GameObject("Target").transform;
		host.Frame();
		Assert.True(Vector3.Angle(marks[0].transform.forward, -marks[0].transform.position) < 0.5f);
	}

	[Fact]
	public void EasingRandomAndTimestamps()
	{
		// Arguments are (t, b, c, d): ExpoEaseInOut gives b=10 at t=0, b+c=30 at t=d and 20 at
		// half of d; QuadEaseInOut also gives 20 at half; Linear at a quarter gives 10 + 10/4 =
		// 12.5.
		Assert.Equal(new[] { 10f, 30f, 20f, 20f, 12.5f }, new[] {
			Easingfunctions.ExpoEaseInOut(0f, 10f, 20f, 4f), Easingfunctions.ExpoEaseInOut(4f, 10f, 20f, 4f),
			Easingfunctions.ExpoEaseInOut(2f, 10f, 20f, 4f), Easingfunctions.QuadEaseInOut(2f, 10f, 20f, 4f),
			Easingfunctions.Linear(1f, 10f, 10f, 4f) });
		Assert.InRange(CydaNix.Util.RealRandom.Next(2f, 3f), 2f, 3f);
		// 86400 seconds is exactly one day after the Unix epoch, as a UTC DateTime.
		Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), ServerManager.DateTimeFromUnixTimestampSeconds(86400));
	}

	[Fact]
	public void TheUnixTimestampIsTheSameInAnyTimeZone()
	{
		// Cached zone data is cleared after each TZ change so TimeZoneInfo.Local reads the
		// variable again.
		string zone = Environment.GetEnvironmentVariable("TZ");
		try
		{
			Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
			TimeZoneInfo.ClearCachedData();
			// Confirms the zone took effect (UTC+9), so the test really runs away from UTC.
			Assert.Equal(9, TimeZoneInfo.Local.BaseUtcOffset.Hours);
			DateTime now = ServerManager.DateTimeFromUnixTimestampSeconds(ServerManager.GetCurrentUnixTimestampSeconds());
			// The round trip through Unix seconds must land within 5 s of DateTime.UtcNow,
			// whatever the local zone.
			Assert.True(Math.Abs((now - DateTime.UtcNow).TotalSeconds) < 5, "timestamp gives " + now + " UTC");
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
		}
	}
}
