/*
 * Checks the options bars, that their values survive reopening the world with keepData, and that
 * the zoom strength scales the scroll. Lit counts the segments of a bar whose sprite alpha is
 * exactly 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	/// <summary>The segments of the bar drawn full (the others are faded).</summary>
	static int Lit(string bar)
	{
		Transform holder = Host.Find(bar).GetComponent<OptionsBar>().barsHolder;
		return Enumerable.Range(0, holder.childCount).Count(i => holder.GetChild(i).GetComponent<tk2dSprite>().color.a == 1f);
	}

	[Fact]
	public void OptionChangesMoveTheirBarsAreKeptAndScaleTheScroll()
	{
		TestWorld.Open();
		Menuswitcher menus = Shell.Instance.Menuswitcher;
		Assert.Equal(new[] { 10, 10, 5 }, new[] { Lit("MusicVolumeBar"), Lit("SfxVolumeBar"), Lit("ZoomStrengthBar") });
		// Two steps up take the zoom strength from 5 to 7 lit segments.
		menus.Do_ZoomStrengthUp();
		menus.Do_ZoomStrengthUp();
		// A music volume of -3 leaves 0 lit segments and a silent track. One sfx step down sets
		// both tracks to 0.9, and two steps up refill the bar to 10.
		menus.SetMusicVolume(-3);
		menus.Do_SfxVolDown();
		Assert.Equal(new[] { 0.9f, 0.9f }, Shell.Instance.sm.SfxTracks.Select(t => t.volume));
		menus.Do_SfxVolUp();
		menus.Do_SfxVolUp();
		Assert.Equal(new[] { 0, 10, 7 }, new[] { Lit("MusicVolumeBar"), Lit("SfxVolumeBar"), Lit("ZoomStrengthBar") });
		Assert.Equal(0f, Shell.Instance.sm.MusicTrack.volume);

		Host host = TestWorld.Open(keepData: true);
		Assert.Equal(new[] { 0, 10, 7 }, new[] { Lit("MusicVolumeBar"), Lit("SfxVolumeBar"), Lit("ZoomStrengthBar") });
		// A strength of 20 lights all 10 segments, and one scroll notch then reports -10 to the
		// Updated listeners.
		Shell.Instance.Menuswitcher.SetZoomStrength(20);
		Assert.Equal(10, Lit("ZoomStrengthBar"));

		var zoom = new List<float>();
		ScrollWheelRecognizer.Instance.Updated += zoom.Add;
		host.Start(new[] { "USA", "Russia" });
		host.Execute("scroll 1");
		Assert.Equal(-10f, zoom.Last());
	}
}
