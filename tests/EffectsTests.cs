using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The intro and the effect scripts (job 19).</summary>
public class EffectsTests
{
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
		Assert.InRange(times.Count, 4, 7);
		for (int i = 1; i < times.Count; i++)
			Assert.InRange(times[i] - times[i - 1], 3f - 0.01f, 6f + Host.FrameTime + 0.01f);

		var said = new System.IO.StringWriter();
		host = new Host(said);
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
		anim.clip = new AnimationClip { name = "LogoIn", length = 2f };
		GameObject container = logo.transform.GetChild(0).gameObject;
		logo.HideLogo();
		Assert.False(container.activeSelf);
		logo.ShowLogo(true);
		Assert.True(container.activeSelf && anim.IsPlaying("LogoIn"));
		Assert.Equal(1f, anim["LogoIn"].normalizedTime);
		logo.HideLogo();
		Assert.False(container.activeSelf || anim.isPlaying);
		Assert.Equal(0f, anim["LogoIn"].normalizedTime);
	}

	[Fact]
	public void EffectsTurnAndFaceAsTheirCodeSays()
	{
		Host host = TestWorld.Open();
		CreditsRotate credits = Make<CreditsRotate>("Credits", Vector3.zero);
		credits.speed = 90f;
		EulerAnglesRotate euler = Make<EulerAnglesRotate>("Euler", Vector3.zero);
		euler.speed = 30;
		orbit spin = Make<orbit>("Orbit", Vector3.zero);
		spin.rotationSpeed = 45f;
		CameraFacingBillboard billboard = Make<CameraFacingBillboard>("Billboard", new Vector3(0f, 120f, 0f));
		billboard.m_Camera = Camera.main;
		GameObject core = new GameObject("Core");
		core.AddComponent<lookatacore>().updating = true;
		core.transform.position = new Vector3(50f, 0f, 0f);

		citymanager manager = new GameObject("Cities").AddComponent<citymanager>();
		manager.allcities = new[] { Make<city>("Paris", new Vector3(10f, 0f, 0f)), Make<city>("Rome", new Vector3(0f, 10f, 0f)) };
		var marks = Enumerable.Range(0, 2).Select(i => Make<tk2dSprite>("Mark" + i, Vector3.zero).gameObject).ToArray();
		foreach (GameObject m in marks)
			m.tag = "temp";
		new GameObject("Assign").AddComponent<assignacitysprite>().manag = manager;

		BurnSetUp burn = Make<BurnSetUp>("Burn", new Vector3(0f, 0f, -150f));
		burn.arrow = new GameObject("Arrow").transform;
		burn.arrow.parent = burn.transform;
		burn.arrow.localRotation = Quaternion.identity;
		burn.LookToCountry(new Vector3(50f, 0f, -150f));

		host.Wait(1f);
		Assert.Equal(90f, credits.transform.eulerAngles.z, 0);
		Assert.Equal(30f, euler.transform.eulerAngles.y, 0);
		Assert.Equal(45f, spin.transform.eulerAngles.y, 0);
		Assert.True(Vector3.Angle(billboard.transform.forward, -Camera.main.transform.forward) < 0.5f);
		Assert.True(Vector3.Angle(core.transform.forward, Vector3.left) < 0.5f);
		Assert.Equal(new[] { "CTY_Paris", "CTY_Rome" }, marks.Select(m => m.name));
		Assert.Equal(new Vector3(0f, 10f, 0f), marks[1].transform.position);
		Assert.Same(marks[0].GetComponent<tk2dSprite>(), manager.allcities[0].citysprite);
		Assert.True(Vector3.Angle(burn.transform.forward, Vector3.right) < 0.5f);
		Assert.Equal(new Vector3(25f, 1f, 0f), burn.arrow.localPosition);

		// lookatcore turns the tagged markers to its target.
		lookatcore look = new GameObject("Look").AddComponent<lookatcore>();
		look.target = new GameObject("Target").transform;
		host.Frame();
		Assert.True(Vector3.Angle(marks[0].transform.forward, -marks[0].transform.position) < 0.5f);
	}

	[Fact]
	public void EffectsScaleFadeAndAreDestroyed()
	{
		Host host = TestWorld.Open();
		sclaeanddestroy blast = Make<sclaeanddestroy>("Blast", Vector3.zero);
		blast.startscale = 1f;
		blast.endscale = 3f;
		blast.time = 1f;
		torrusdestroy torus = Make<torrusdestroy>("Torus", Vector3.zero);
		torrusdestroy kept = Make<torrusdestroy>("Kept", Vector3.zero);
		foreach (torrusdestroy t in new[] { torus, kept })
		{
			t.endscale = 2f;
			t.time = 1f;
			t.timebuffer = 0.1f;
		}
		kept.destroyOnEnd = false;
		Rocket_fadeintoNothingness part = Make<Rocket_fadeintoNothingness>("Stage", Vector3.zero);
		part.fadetime = 1f;
		part.newMaterial = new Material(Shader.Find("Standard"));
		ParticleSystem exhaust = part.gameObject.AddComponent<ParticleSystem>();
		exhaust.Play();
		part.exhausts = new[] { exhaust };
		part.StartDetach(new Vector3(10f, 0f, 0f));
		Assert.False(exhaust.isPlaying);

		Func<Component, string, float> alpha = (c, p) => c.GetComponent<Renderer>().material.GetColor(p).a;
		host.Wait(0.2f);
		Assert.Equal(0.5f, alpha(torus, "_Color"), 1);
		host.Wait(0.3f);
		Assert.Equal(2f, blast.transform.localScale.x, 1);
		Assert.Equal(5f, part.transform.position.x, 1);
		Assert.Equal(0.5f, alpha(part, "_Color"), 1);
		host.Wait(0.4f);
		Assert.Equal(0.1f * 3.33f * 0.5f, alpha(blast, "_TintColor"), 1);
		Assert.Equal(0.2f * 3.33f, alpha(torus, "_Color"), 1);
		host.Wait(0.3f);
		Assert.True(blast == null && torus == null && part == null);
		Assert.Equal(Vector3.one * 2f, kept.transform.localScale);
	}

	[Fact]
	public void BranchersPlatformEasingAndTimestamps()
	{
		Host host = TestWorld.Open();
		GameObject desktop = new GameObject("Desktop"), mobile = new GameObject("Mobile");
		mobile.SetActive(false);
		GameObject brancher = new GameObject("Brancher");
		brancher.SetActive(false);
		MobileBrancher branch = brancher.AddComponent<MobileBrancher>();
		branch.desktopOnly = new[] { desktop };
		branch.mobileOnly = new[] { mobile };
		brancher.SetActive(true);
		Assert.False(desktop.activeSelf);
		Assert.True(mobile.activeSelf);
		Assert.False(new GameObject("PCItem").AddComponent<PCMacOnly>().gameObject.activeSelf);
		GameObject tk = new GameObject("tk2d");
		tk.SetActive(false);
		ToolKit2DInitalizer init = tk.AddComponent<ToolKit2DInitalizer>();
		init.Override = true;
		init.OverrideResolution = "2x";
		tk.SetActive(true);
		host.Frame();
		Assert.Equal("2x", tk2dSystem.CurrentPlatform);
		Assert.True(TestWorld.Logged("Current tk2d-Resolution: 2x"));

		Assert.Equal(new[] { 10f, 30f, 20f, 20f, 12.5f }, new[] {
			Easingfunctions.ExpoEaseInOut(0f, 10f, 20f, 4f), Easingfunctions.ExpoEaseInOut(4f, 10f, 20f, 4f),
			Easingfunctions.ExpoEaseInOut(2f, 10f, 20f, 4f), Easingfunctions.QuadEaseInOut(2f, 10f, 20f, 4f),
			Easingfunctions.Linear(1f, 10f, 10f, 4f) });
		Assert.InRange(CydaNix.Util.RealRandom.Next(2f, 3f), 2f, 3f);
		Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), ServerManager.DateTimeFromUnixTimestampSeconds(86400));
	}

	[Fact]
	public void TheUnixTimestampIsTheSameInAnyTimeZone()
	{
		string zone = Environment.GetEnvironmentVariable("TZ");
		try
		{
			Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
			TimeZoneInfo.ClearCachedData();
			Assert.Equal(9, TimeZoneInfo.Local.BaseUtcOffset.Hours);
			DateTime now = ServerManager.DateTimeFromUnixTimestampSeconds(ServerManager.GetCurrentUnixTimestampSeconds());
			Assert.True(Math.Abs((now - DateTime.UtcNow).TotalSeconds) < 5, "timestamp gives " + now + " UTC");
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
		}
	}
}
