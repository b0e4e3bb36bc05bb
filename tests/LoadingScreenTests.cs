/*
 * Builds a bare loading group in code and checks two of its parts once the group is switched on.
 * The loading text cycles its dots frame by frame while the group is active and stops when it is
 * hidden. The tip picker shows a tip together with the sprite at the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadingScreenTests : GameTest
{
	[Fact]
	public void LoadingTextCyclesWhileShownAndStopsWhenHidden()
	{
		var group = new GameObject("Loading");
		// The group stays inactive until its fields are filled, so the component is enabled only
		// after its references exist.
		group.SetActive(false);
		var animation = group.AddComponent<LoadingScreenAnimation>();
		animation.loadingText = new GameObject("LoadingText").AddComponent<Text>();
		group.SetActive(true);
		var seen = new List<string>();
		for (int i = 0; i < 40; i++)
		{
			// Records each text only when it changes, so the first four entries show one full
			// cycle that wraps back to a single dot.
			if (seen.Count == 0 || seen[seen.Count - 1] != animation.loadingText.text) seen.Add(animation.loadingText.text);
			Host.Frame();
		}
		Assert.Equal(new[] { "Loading.", "Loading..", "Loading...", "Loading." }, seen.GetRange(0, 4));

		group.SetActive(false);
		string shown = animation.loadingText.text;
		Host.Run(1);
		Assert.Equal(shown, animation.loadingText.text);
	}

	[Fact]
	public void ATipShowsWithTheImageOfItsIndex()
	{
		var group = new GameObject("Loading");
		group.SetActive(false);
		var tips = group.AddComponent<LoadingTips>();
		tips.tipText = new GameObject("TipText").AddComponent<Text>();
		tips.tipImage = new GameObject("TipImage").AddComponent<Image>();
		tips.tips = new[] { "tip 0", "tip 1", "tip 2" };
		tips.images = new[] { new Sprite { name = "image 0" }, new Sprite { name = "image 1" }, new Sprite { name = "image 2" } };
		group.SetActive(true);
		Assert.Equal(tips.tipText.text.Replace("tip", "image"), tips.tipImage.sprite.name);
	}
}
