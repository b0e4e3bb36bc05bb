/*
 * Checks small presentation components one at a time: the debug overlay, money sprite, pulsing
 * scoop ring, bobbing thought bubbles, flick detection and trail pooling. Some tests boot a scene
 * and find the component in it. Others build a bare GameObject so the component runs outside a
 * game. Motion is measured by stepping Host frames and sampling positions or scales.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class WidgetTests : GameTest
{
	[Fact]
	public void DebugOverlay()
	{
		Boot(2, _debugger: true);
		Debugger first = Debugger.Instance;
		// Screen("look") returns the overlay text; the same Debugger must survive loading scene 4
		// without a second copy.
		Assert.Contains("  gui: Debugger On\n  gui: Debugger has been started\n  gui: Build: 1.0\n  gui: Platform: Android", Screen("look"));
		Host.LoadScene(4);
		Host.Frame();
		Assert.Same(first, Assert.Single(Object.FindObjectsOfType<Debugger>()));
		Assert.Contains("gui: Build: 1.0", Screen("look"));
		for (int i = 1; i <= 4; i++)
			Debugger.Instance.Log("line " + i);
		// The exact match shows the four logged lines are all the overlay shows after 0.1 seconds.
		Assert.Equal("  gui: line 1\n  gui: line 2\n  gui: line 3\n  gui: line 4\n", Screen("wait 0.1"));
	}

	[Fact]
	public void MoneyImage()
	{
		Boot(4);
		Image money = GameObject.Find("MoneyImage").GetComponent<Image>();
		Assert.Equal("money 0", money.sprite.name);
		SaveManager.instance.gameSaveData.currentCurrency = 250;
		// Turning the object off and on makes MoneyImage choose its sprite again.
		money.gameObject.SetActive(false);
		money.gameObject.SetActive(true);
		Assert.Equal("money 1", money.sprite.name);
		money.GetComponent<MoneyImage>().threshold = new[] { 300, 400, 500 };
		money.gameObject.SetActive(false);
		money.gameObject.SetActive(true);
		Assert.Equal("money 1", money.sprite.name);
	}

	/// <summary>The lowest and highest of _read over _seconds of frames.</summary>
	static (float min, float max) Range(float _seconds, System.Func<float> _read)
	{
		List<float> seen = new List<float>();
		// Reads before each frame, 60 per second, so two seconds give 120 samples.
		for (int i = 0; i < _seconds * 60; i++, Host.Frame())
			seen.Add(_read());
		return (seen.Min(), seen.Max());
	}

	[Fact]
	public void CurrentScoopIndicator()
	{
		Boot(5);
		Player.Move("wait 1");
		CurrentScoopIndicator ring = Object.FindObjectsOfType<CurrentScoopIndicator>().Single();
		CurrentScoopIndicator copy = Object.Instantiate(ring.gameObject).GetComponent<CurrentScoopIndicator>();
		Host.Frame();
		// Inside a game the ring's time is 12 slide times of the current day.
		Assert.Equal(12 * LevelValues.instance.GetTimeToSlide(GameController.instance.currentDay), ring.time, 4);
		// Starting at min 9 and max 0 lets the first sample replace both; ten seconds pass before
		// 1500 frames are sampled.
		float[][] sizes = { new float[] { 9, 0 }, new float[] { 9, 0 } };
		Host.Run(10);
		for (int i = 0; i < 1500; i++, Host.Frame())
			foreach ((float[] range, CurrentScoopIndicator r) in sizes.Zip(new[] { ring, copy }))
				(range[0], range[1]) = (Mathf.Min(range[0], r.transform.localScale.x), Mathf.Max(range[1], r.transform.localScale.x));
		// Each ring peaks at 1.19 to 1.25 times its smallest scale, near 1.1, and the copy peaks
		// differently, so the two are out of step.
		Assert.All(sizes, range => Assert.InRange(range[1] / range[0], 1.19f, 1.25f));
		Assert.All(sizes, range => Assert.InRange(range[1] / 1.1f, .79f, 1.21f));
		Assert.NotEqual(sizes[0][1], sizes[1][1], 2);
	}

	[Fact]
	public void CurrentScoopIndicatorTakesOnePointTwoSecondsOutsideTheGame()
	{
		// Without a game the ring falls back to 1.2.
		CurrentScoopIndicator ring = new GameObject("Ring").AddComponent<CurrentScoopIndicator>();
		Host.Frame();
		Assert.Equal(1.2f, ring.time);
	}

	[Fact]
	public void ThoughtBubbleAnimation()
	{
		Boot(5);
		ThoughtBubbleAnimation bubble = GameObject.Find("Order down").GetComponent<ThoughtBubbleAnimation>();
		(float min, float max) y = Range(2, () => bubble.transform.position.y);
		// The bubble in this scene bobs 0.081 either way.
		Assert.Equal(-.081f, y.min, 3);
		Assert.Equal(.081f, y.max, 3);
	}

	[Theory]
	[InlineData(false, true, false, 1.57f)]
	[InlineData(false, true, true, .71f)]
	[InlineData(true, true, true, .3f)]
	public void ThoughtBubbleAmountsGoCustomThenCameraSpaceThenOverlay(bool _custom, bool _overlay, bool _cameraSpace, float _amount)
	{
		// The cases show the order: a custom amount wins (0.3), then camera space (0.71), then
		// overlay (1.57).
		GameObject go = new GameObject("Bubble");
		go.SetActive(false);
		ThoughtBubbleAnimation bubble = go.AddComponent<ThoughtBubbleAnimation>();
		(bubble.custom, bubble.customAmount, bubble.overlay, bubble.cameraSpace) = (_custom, .3f, _overlay, _cameraSpace);
		(bubble.rotating, bubble.rotateSpeed) = (true, 90);
		go.SetActive(true);
		(float min, float max) y = Range(2, () => go.transform.position.y);
		Assert.Equal(-_amount, y.min, 3);
		Assert.Equal(_amount, y.max, 3);
		// Rotating at 90 for the two sampled seconds ends at 180 degrees.
		Assert.Equal(180, go.transform.rotation.eulerAngles.z, 0);
	}

	[Fact]
	public void FlickDetector()
	{
		Boot(4);
		FlickDetector detector = Object.FindObjectsOfType<FlickDetector>().Single();
		int flicks = 0;
		// A Scroll entry added to the EventTrigger counts each detected flick.
		EventTrigger.Entry scroll = new EventTrigger.Entry { eventID = EventTriggerType.Scroll };
		scroll.callback.AddListener(_data => flicks++);
		detector.GetComponent<EventTrigger>().triggers.Add(scroll);
		void Drag(float _pixels, float _seconds)
		{
			detector.OnBeginDrag(new PointerEventData(null) { position = new Vector2(500, 900) });
			Host.Run(_seconds);
			detector.OnEndDrag(new PointerEventData(null) { position = new Vector2(500 - _pixels, 900) });
		}
		// 200 pixels in 0.3 seconds is a flick; the same distance over 0.9 seconds, or 40 pixels
		// in 0.3, is not.
		Drag(200, .3f);
		Assert.Equal(1, flicks);
		Drag(200, .9f);
		Drag(40, .3f);
		Assert.Equal(1, flicks);
	}

	[Fact]
	public void GelatoTrails()
	{
		Boot(5);
		Player.Move("wait 1");
		Scoop first = GameObject.Find("LoneCurrentScoop").GetComponentInChildren<Scoop>();
		// A scoop's second child is its trail, named after the flavor's number.
		Assert.Equal("Trail flavour " + (int)first.flavor + "(Clone)", first.transform.GetChild(1).name);
		GelatoTrails trails = Object.FindObjectsOfType<GelatoTrails>().Single();
		foreach (Flavor f in new[] { (Flavor)0, (Flavor)4, Flavor.rush, Flavor.golden })
		{
			GameObject holder = new GameObject("Holder");
			// Parented away while in use, six requests give six distinct trails; after ResetParent
			// the next request returns that same one.
			GameObject[] pool = Enumerable.Range(0, 6).Select(i => trails.GetNext(f)).Select(t => { t.transform.SetParent(holder.transform); return t; }).ToArray();
			Assert.Equal(6, pool.Distinct().Count());
			trails.ResetParent(f, pool[2]);
			Assert.Same(pool[2], trails.GetNext(f));
			// Regular flavors are named by number, power-ups by enum name.
			Assert.Equal("Trail " + (f < Flavor.rush ? "flavour " + (int)f : f.ToString()) + "(Clone)", pool[0].name);
		}
	}
}
