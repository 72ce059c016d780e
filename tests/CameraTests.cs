/*
 * Drives the scene's main camera through a test host that advances simulated time and runs text
 * commands, then checks distances and angles after set waits. The first test follows the camera
 * from the intro zoom and idle spin, through selection-screen swipes and a key-bound saved
 * location, to a turn towards a nation. The other two start games and check that the camera ends
 * inside the orbit's range and that one swipe after repeated games steps the alliance once.
 */
using UnityEngine;
using Models;
using FirstStrike.Player;
using Xunit;

/// <summary>The camera: intro zoom, idle spin, swipes, saved places, turns.</summary>
public class CameraTests
{
	[Fact]
	public void IntroZoomSpinSwipesAndSavedPlacesMoveTheCamera()
	{
		Host host = TestWorld.Open();
		Transform cam = GameObject.Find("Main Camera").transform;
		// By 31 s the intro zoom has ended 300 units from the globe's centre.
		host.Wait(31f);
		Assert.Equal(300f, cam.position.magnitude, 1);
		float yaw = cam.eulerAngles.y;
		host.Wait(2f);
		// The idle spin turns yaw by -6 degrees over 2 s, i.e. -3 degrees per second; DeltaAngle
		// keeps a wrap past 0 from reading as about 354.
		Assert.Equal(-6f, Mathf.DeltaAngle(yaw, cam.eulerAngles.y), 0);

		// On the main menu a swipe does nothing; on the selection screen it steps the alliance and turns there.
		host.Execute("swipe left");
		Assert.Equal(UsedAlliances.AllianceName.NOTSET, PlayerSelection.Instance.AllianceName);
		Shell.Instance.Menuswitcher.SwitchMenu("Select_1d");
		host.Execute("swipe left");
		host.Wait(1.5f);
		Assert.Equal(UsedAlliances.AllianceName.USA, PlayerSelection.Instance.AllianceName);
		// Stepping to USA turns the camera to a yaw of 8.3 degrees within 1.5 s.
		Assert.Equal(8.3f, cam.eulerAngles.y, 0);
		host.Execute("swipe left");
		host.Wait(0.5f);
		Assert.Equal(UsedAlliances.AllianceName.Brasil, PlayerSelection.Instance.AllianceName);
		// Halfway from 8.3 to 323 the short way round (through 0), not across 180.
		Assert.InRange(cam.eulerAngles.y, 330f, 360f);

		// Key bindings are set before the game starts.
		host.Execute("bind Location1 1");
		host.Execute("bind QuickGlobeTurnLeft Q");
		host.Execute("start Brasil Russia");
		TBOrbitMod orbit = cam.GetComponent<TBOrbitMod>();
		host.Wait(3f);
		float saved = orbit.yaw;
		// Holding key 1 for 1.5 s stores the place instead of recalling it, as the "location
		// saved" text confirms.
		host.Execute("key 1 down");
		host.Wait(1.5f);
		host.Execute("key 1 up");
		Assert.Equal("location saved", GameObject.Find("SavedInfo").GetComponent<tk2dTextMesh>().text, ignoreCase: true);
		TestWorld.Press(host, "Q");
		host.Wait(3f);
		// Q turns the orbit yaw 92 degrees from the saved place; the later press of 1 brings it
		// back to a difference of 0.
		Assert.Equal(92f, Mathf.DeltaAngle(saved, orbit.yaw), 0);
		TestWorld.Press(host, "1");
		host.Wait(3f);
		Assert.Equal(0f, Mathf.DeltaAngle(saved, orbit.yaw), 0);

		// Turned to a point, the camera looks at it from straight above.
		Vector3 ukraine = GameObject.Find("Ukraine").transform.position;
		cam.GetComponent<OrbitLocations>().RotateTo(ukraine);
		host.Wait(4f);
		// An angle under 1 degree between the point and the camera puts the camera on the ray from
		// the centre through that point.
		Assert.True(Vector3.Angle(ukraine, cam.position) < 1f);
	}

	[Fact]
	public void TheGameTakesTheCameraFromTheIntroZoomIntoItsRange()
	{
		Host host = TestWorld.Start("USA Russia");
		host.Wait(3f);
		TBOrbitMod orbit = GameObject.Find("Main Camera").GetComponent<TBOrbitMod>();
		// One unit of slack allows for the zoom still settling.
		Assert.True(orbit.distance <= orbit.maxDistance + 1f, "camera left at " + orbit.distance);
	}

	[Fact]
	public void ASwipeAfterAnotherGameIsTakenOnce()
	{
		Host host = TestWorld.Start("USA Russia");
		Shell.Instance.Game.StopGame();
		host.Execute("start USA Russia");
		Shell.Instance.Game.StopGame();
		host.Frame();
		Shell.Instance.Menuswitcher.SwitchMenu("Select_1d");
		// Setting USA directly means one step left must give Brasil; a swipe handled more than
		// once would move past it.
		PlayerSelection.Instance.AllianceName = UsedAlliances.AllianceName.USA;
		host.Execute("swipe left");
		Assert.Equal(UsedAlliances.AllianceName.Brasil, PlayerSelection.Instance.AllianceName);
	}
}
