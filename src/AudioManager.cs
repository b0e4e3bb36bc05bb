using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

    // Static reference to the manager.
    public static AudioManager instance;	
	// Reference to the master audio listener.
	protected AudioListener MasterAudioListener;
	
	// Reference to the SFX audio source.
	protected AudioSource SFXAudioSource;
	// Dictionary of SFXTypes and AudioClip(s).
	protected Dictionary<SFXType, AudioClip[]> SFXAudioClipDictionary;
	
	// Reference to the BGM audio track 1 source.
	protected AudioSource BGMAudioSource;
	// Reference to the BGM audio track 2 source.
	protected AudioSource BGMAudioSourceCross;
	// Reference to the BGM audio track 3 (one shot) source.
	protected AudioSource BGMAudioSourceIntro;
	// Dictionary of BGMTypes and AudioClip(s).
	protected Dictionary<BGMType, AudioClip> BGMAudioClipDictionary;
	
	// Defines the default sound volume.
	public float sfxVolume = 0.75f;
	// Defines the default music volume.
	public float bgmVolume = 0.75f;
	
	// Defines the delay between cross fade steps from one bgm to the next
	public float fadeSpeed = 0.1f;

	void Awake() {
		
		// Only the first manager survives scene loads. Later copies destroy themselves and return
		// before adding any AudioSources.
		if (instance) {
			
			Destroy(this.gameObject);
			return;
		}
		
		instance = this;
		// Keeps the manager across scene loads, so music carries on through scene changes.
		DontDestroyOnLoad(this.gameObject);
		
		// Keep a reference to AudioListener.
		MasterAudioListener = Camera.main.gameObject.GetComponent<AudioListener>();

		// Create an AudioSource for BGM and update the settings.
		BGMAudioSource = gameObject.AddComponent<AudioSource>();
		// The three BGM sources play side by side. Play and rush loop together, and the intro
		// plays once before them.
		BGMAudioSource.playOnAwake = false;
		BGMAudioSource.loop = true;
		
		BGMAudioSourceCross = gameObject.AddComponent<AudioSource>();
		BGMAudioSourceCross.playOnAwake = false;
		BGMAudioSourceCross.loop = true;
		
		BGMAudioSourceIntro = gameObject.AddComponent<AudioSource>();
		BGMAudioSourceIntro.playOnAwake = false;
		BGMAudioSourceIntro.loop = false;
		
		// Create an AudioSource for SFX and update the settings.
		SFXAudioSource = gameObject.AddComponent<AudioSource>();
		SFXAudioSource.playOnAwake = false;
		SFXAudioSource.loop = false;
		
		// Initialise the SFX AudioClip dictionary.
		SFXAudioClipDictionary = new Dictionary<SFXType, AudioClip[]>();
		// LoadAll returns every clip in the folder. Each SFX type can have several variants, and
		// one is picked at random when played.
		SFXAudioClipDictionary.Add(SFXType.snap,		Resources.LoadAll<AudioClip>("Audio/Snap"));
		SFXAudioClipDictionary.Add(SFXType.splat,		Resources.LoadAll<AudioClip>("Audio/Splat"));
		SFXAudioClipDictionary.Add(SFXType.swish,		Resources.LoadAll<AudioClip>("Audio/Swish"));
		SFXAudioClipDictionary.Add(SFXType.flip,		Resources.LoadAll<AudioClip>("Audio/Flip"));
		SFXAudioClipDictionary.Add(SFXType.fail,		Resources.LoadAll<AudioClip>("Audio/Fail"));
		SFXAudioClipDictionary.Add(SFXType.fail2,		Resources.LoadAll<AudioClip>("Audio/Fail2"));
		SFXAudioClipDictionary.Add(SFXType.bell,		Resources.LoadAll<AudioClip>("Audio/Bell"));
		SFXAudioClipDictionary.Add(SFXType.woo,			Resources.LoadAll<AudioClip>("Audio/Woo"));
		SFXAudioClipDictionary.Add(SFXType.button,		Resources.LoadAll<AudioClip>("Audio/Button"));
		SFXAudioClipDictionary.Add(SFXType.crash,		Resources.LoadAll<AudioClip>("Audio/Crash"));
		SFXAudioClipDictionary.Add(SFXType.kaching,		Resources.LoadAll<AudioClip>("Audio/Kaching"));
		SFXAudioClipDictionary.Add(SFXType.powerTrendy,	Resources.LoadAll<AudioClip>("Audio/powerTrendy"));
		SFXAudioClipDictionary.Add(SFXType.powerRush,	Resources.LoadAll<AudioClip>("Audio/powerRush"));
		SFXAudioClipDictionary.Add(SFXType.powerGolden,	Resources.LoadAll<AudioClip>("Audio/powerGolden"));
		SFXAudioClipDictionary.Add(SFXType.drumroll,	Resources.LoadAll<AudioClip>("Audio/drumroll"));
		SFXAudioClipDictionary.Add(SFXType.shopStand,	Resources.LoadAll<AudioClip>("Audio/shopStand"));
		SFXAudioClipDictionary.Add(SFXType.shopTruck,	Resources.LoadAll<AudioClip>("Audio/shopTruck"));
		SFXAudioClipDictionary.Add(SFXType.shopParlor,	Resources.LoadAll<AudioClip>("Audio/shopParlor"));
		SFXAudioClipDictionary.Add(SFXType.shopFactory,	Resources.LoadAll<AudioClip>("Audio/shopFactory"));
		SFXAudioClipDictionary.Add(SFXType.shopCity,	Resources.LoadAll<AudioClip>("Audio/shopCity"));
		SFXAudioClipDictionary.Add(SFXType.shopSatellite,Resources.LoadAll<AudioClip>("Audio/shopSatellite"));
		SFXAudioClipDictionary.Add(SFXType.shopPlanet,	Resources.LoadAll<AudioClip>("Audio/shopPlanet"));
		
		// Initialise the BGM AudioClip dictionary.
		BGMAudioClipDictionary = new Dictionary<BGMType, AudioClip>();
		BGMAudioClipDictionary.Add(BGMType.menu, Resources.Load<AudioClip>("Audio/Menu/bgm_menu"));
		BGMAudioClipDictionary.Add(BGMType.play, Resources.Load<AudioClip>("Audio/Play/bgm_play"));
		BGMAudioClipDictionary.Add(BGMType.rush, Resources.Load<AudioClip>("Audio/Rush/bgm_rush"));
		BGMAudioClipDictionary.Add(BGMType.start, Resources.Load<AudioClip>("Audio/Start/bgm_start"));
	}
	
	void Start () {
		
		// Update the mute state from the saved game data.
		ToggleMuteBGMAudio(SaveManager.instance.gameSaveData.musicMute);
		ToggleMuteSFXAudio(SaveManager.instance.gameSaveData.soundMute);
	}
	
	void OnLevelWasLoaded() {
	
		// Find the audio listener game object on level load.
		MasterAudioListener = Camera.main.gameObject.GetComponent<AudioListener>();
	}
	
	// Play SFX audio clip.
	public void PlayAudioClip(SFXType sfxToPlay, float volume = 1) {
		
		// Attempt to get the AudioClip based on the enum key.
		AudioClip[] clipToPlay;
		SFXAudioClipDictionary.TryGetValue(sfxToPlay, out clipToPlay);
		
		// Play a random clip once on the SFX audio source.
		SFXAudioSource.PlayOneShot(clipToPlay[Random.Range(0, clipToPlay.Length)], sfxVolume * volume);
	}
	
	// Play BGM music track.
	public void PlayAudioClip(BGMType bgmToPlay, float volume = 1, int audioSource = 1) {
		
		// Attempt to get the AudioClip based on the enum key.
		AudioClip clipToPlay;
		
		// Determine which audio source to use
		if(audioSource == 1) {
		
			BGMAudioClipDictionary.TryGetValue(bgmToPlay, out clipToPlay);
			
			// If a bgm track of the same type is not already running, play it.
			if(BGMAudioSource.clip != clipToPlay || !BGMAudioSource.isPlaying) {
				
				BGMAudioSource.clip = clipToPlay;
				BGMAudioSource.Play();
			}
		}
		else if(audioSource == 2) {
			
			BGMAudioClipDictionary.TryGetValue(bgmToPlay, out clipToPlay);
			
			// If a bgm track of the same type is not already running, play it.
			if(BGMAudioSourceCross.clip != clipToPlay || !BGMAudioSourceCross.isPlaying) {
				
				BGMAudioSourceCross.clip = clipToPlay;
				BGMAudioSourceCross.Play();
			}
		}
		else if(audioSource == 3) {
			
			BGMAudioClipDictionary.TryGetValue(bgmToPlay, out clipToPlay);
			
			// If a bgm track of the same type is not already running, play it.
			if(BGMAudioSourceIntro.clip != clipToPlay || !BGMAudioSourceIntro.isPlaying) {
				
				BGMAudioSourceIntro.clip = clipToPlay;
				// Only the intro source takes its volume here. The volumes of the other two
				// sources are managed by ResetAllMusic, PlayMenuMusic and CrossFader.
				BGMAudioSourceIntro.volume = bgmVolume * volume;
				BGMAudioSourceIntro.Play();
			}
		}
	}
	
	// Play Audio clip on SFX or BGM audio source depending on type.
	public void PlayAudioClip(AudioClip clipToPlay, bool isSfx = true) {
		
		if(isSfx) {
			
			SFXAudioSource.PlayOneShot(clipToPlay, sfxVolume);
		} else {
			
			// If a bgm track of the same type is not already running, play it.
			if(BGMAudioSource.clip != clipToPlay) {
				
				BGMAudioSource.clip = clipToPlay;
				BGMAudioSource.Play();
			}
		}
	}
	
	// Play Audio clip on SFX or BGM audio source depending on type.
	// Pass in a list of clips to randomly select from.
	public void PlayAudioClip(AudioClip[] clipsToPlay) {
		
		SFXAudioSource.PlayOneShot(clipsToPlay[Random.Range(0, clipsToPlay.Length)], sfxVolume);
	}
	
	// Toggle mute for SFX audio source only.
	public void ToggleMuteSFXAudio(bool _mute) {
		
		SFXAudioSource.mute = _mute;
	}
	
	// Get / Set the state of SFX audio source mute.
	public bool isSFXAudioMuted {
		
		// Reports the SFX source only. The setter is empty, so changes must go through
		// ToggleMuteSFXAudio.
		get {return SFXAudioSource.mute;}
		protected set {}
	}
	
	// Toggle mute for BGM audio source only.
	public void ToggleMuteBGMAudio(bool _mute) {
		
		// All three BGM sources are muted together, so the intro and the silent cross track stay
		// in step with the main track.
		BGMAudioSource.mute = _mute;
		BGMAudioSourceCross.mute = _mute;
		BGMAudioSourceIntro.mute = _mute;
	}
	
	// Get / Set the state of BGM audio source mute.
	public bool isBGMAudioMuted {
		
		// Reads only the main source. The three BGM sources are always muted together by
		// ToggleMuteBGMAudio.
		get {return BGMAudioSource.mute;}
		protected set {}
	}
	
	private void ResetAllMusic() {
		
		BGMAudioSource.Stop();
		BGMAudioSourceCross.Stop();
		BGMAudioSourceIntro.Stop();
		
		BGMAudioSource.volume = bgmVolume;
		// The cross source starts silent. The rush track can then run in sync under the play track
		// and fade in later without restarting.
		BGMAudioSourceCross.volume = 0;
	}
	
	public void PlayGameMusic() {
		
		ResetAllMusic();
		
		PlayAudioClip (BGMType.start, 1f, 3);
		// It is started by name so that PlayMenuMusic can stop it with
		// StopCoroutine("WaitForIntro").
		StartCoroutine("WaitForIntro");
	}
	
	private IEnumerator WaitForIntro() {
		
		while(BGMAudioSourceIntro.isPlaying) {
			// Polls once per frame until the one-shot intro finishes.
			yield return null; //< skip a frame
		}
		
		PlayAudioClip (BGMType.play, 1f, 1);
		// Rush starts together with play but at volume 0, so a cross-fade only shifts volumes and
		// both tracks stay aligned.
		PlayAudioClip (BGMType.rush, 1f, 2);
		yield return null;
	}
	
	public void CrossFade(BGMType targetSong) {
		
		// Each fade step waits fadeSpeed seconds, changes volumes by 0.1, then starts itself again
		// by name until the end condition holds.
		StartCoroutine("CrossFader", targetSong);
	}
	
	private IEnumerator CrossFader(BGMType type) {
		
		yield return new WaitForSeconds(fadeSpeed);
		
		if(type == BGMType.rush) {
			
			// fade in the rush song
			if(BGMAudioSourceCross.volume < bgmVolume) {
				BGMAudioSourceCross.volume += 0.1f;
			}
			// Unity clamps AudioSource.volume to 0..1, so this stops at 0 and the != 0 test can
			// end the fade. For example, at bgmVolume 0.75 the fade takes about eight steps,
			// roughly 0.8 s with fadeSpeed 0.1.
			BGMAudioSource.volume -= 0.1f;
			
			// stop when we reach the desired volume
			if(BGMAudioSource.volume != 0 && BGMAudioSourceCross.volume < bgmVolume) {
				
				StartCoroutine ("CrossFader", type);
			}
		}
		else {
			
			// fade in the play song
			if(BGMAudioSource.volume < bgmVolume) {
				BGMAudioSource.volume += 0.1f;
			}
			BGMAudioSourceCross.volume -= 0.1f;
			
			// stop when we reach the desired volume
			if(BGMAudioSource.volume < bgmVolume && BGMAudioSourceCross.volume != 0) {
				
				StartCoroutine ("CrossFader", type);
			}
		}
	}
	
	public void PlayMenuMusic() {
		
		// This stops a pending intro wait, so play and rush don't start over the menu music.
		StopCoroutine ("WaitForIntro");
		// A running cross-fade would keep lowering the menu track.
		StopCoroutine ("CrossFader");
		
		BGMAudioSourceCross.Stop();
		BGMAudioSourceIntro.Stop();
		
		BGMAudioSource.volume = bgmVolume;
		BGMAudioSourceCross.volume = 0;
		
		PlayAudioClip (BGMType.menu, 1f, 1);
	}
}

public enum SFXType { snap, splat, swish, flip, fail, fail2, bell, woo, button, crash, kaching, powerTrendy, powerRush, powerGolden, drumroll, shopStand, shopTruck, shopParlor, shopFactory, shopCity, shopSatellite, shopPlanet }

public enum BGMType { menu, play, rush, start }
