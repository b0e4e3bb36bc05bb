/*
 * Builds a camera and a manager object with the save and audio managers, then checks the three
 * music sources. The intro plays first, then play and a silent rush together, and a cross-fade
 * moves between them. Menu music cuts off a pending intro, and one mute covers all three sources.
 */
using UnityEngine;
using Xunit;

public class MusicTests : GameTest
{
	readonly AudioManager audio;
	readonly AudioSource play, rush, intro;

	public MusicTests()
	{
		new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
		var managers = new GameObject("ManagerObject");
		managers.AddComponent<SaveManager>();
		audio = managers.AddComponent<AudioManager>();
		// The manager's three AudioSources are taken in component order as play, rush and intro.
		AudioSource[] sources = managers.GetComponents<AudioSource>();
		(play, rush, intro) = (sources[0], sources[1], sources[2]);
		Host.Frame();
	}

	[Fact]
	public void GameMusicPlaysTheIntroOnceThenPlayAndSilentRushTogether()
	{
		audio.PlayGameMusic();
		Assert.True(intro.isPlaying);
		Assert.False(play.isPlaying);
		Host.Run(intro.clip.length + 0.1f);
		Assert.False(intro.isPlaying);
		Assert.True(play.isPlaying && rush.isPlaying);
		Assert.Equal("bgm_play", play.clip.name);
		Assert.Equal("bgm_rush", rush.clip.name);
		Assert.Equal(0, rush.volume);

		// The cross-fade brings play to about half volume after 0.35 s; by 1.35 s play is silent
		// and rush sits near 0.8.
		audio.CrossFade(BGMType.rush);
		Host.Run(0.35f);
		Assert.InRange(play.volume, 0.4f, 0.5f);
		Host.Run(1);
		Assert.Equal(0, play.volume);
		Assert.InRange(rush.volume, 0.79f, 0.81f);
	}

	[Fact]
	public void MenuMusicStopsAPendingIntro()
	{
		audio.PlayGameMusic();
		Host.Run(0.5f);
		audio.PlayMenuMusic();
		Host.Run(intro.clip.length + 0.1f);
		Assert.Equal("bgm_menu", play.clip.name);
		Assert.False(rush.isPlaying);
	}

	[Fact]
	public void MutingMusicMutesAllThreeSources()
	{
		audio.ToggleMuteBGMAudio(true);
		Assert.True(play.mute && rush.mute && intro.mute);
		Assert.True(audio.isBGMAudioMuted);
		Assert.False(audio.isSFXAudioMuted);
	}
}
