/*
 * Routes every game sound through a few AudioSources and keeps their volumes in step with two
 * sliders whose values persist in PlayerPrefs. Awake loads the saved levels into the sliders and
 * publishes the instance, Update copies slider values onto the sources, and focus changes and quit
 * write the levels back. One-shot effects share soundssource. The magnet and invulnerability clips
 * each get their own source, so stopping one does not cut other sounds. Several effects pick their
 * clip from GameController.CURRENT_PLAYER.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioControllerScript : MonoBehaviour
{
	public AudioSource mainMusicsource;

	public AudioSource soundssource;

	public AudioSource sourceForMagnet;

	public AudioSource sourceForInvulnerability;

	public List<AudioSource> waterfallSources = new List<AudioSource>();

	public AudioClip menuMusic;

	public AudioClip[] gameMusic;

	public AudioClip gameOverSound;

	public AudioClip jumpSound;

	public AudioClip slideAfterJumpSound;

	public AudioClip slideSound;

	public AudioClip damageSound;

	public AudioClip damageDeadSound;

	public AudioClip jumpFemaleSound;

	public AudioClip slideAfterJumpFemaleSound;

	public AudioClip damageFemaleSound;

	public AudioClip damageDeadFemaleSound;

	public AudioClip burnFemaleSound;

	public AudioClip vodaSplashFemaleSound;

	public AudioClip explosionSound;

	public AudioClip burnSound;

	public AudioClip vodaSplashSound;

	public AudioClip roarSound;

	public AudioClip invulnerabilitySound;

	public AudioClip magnetSound;

	public AudioClip collectPowerUpSound;

	public AudioClip abilityReadySound;

	public AudioClip changeOutfitSound;

	public AudioClip achievemntCompletedSound;

	public AudioClip buttonSound;

	public AudioClip[] coinsSounds;

	public AudioClip newRecordSound;

	public AudioClip ostneSound;

	public AudioClip[] fajkySounds;

	public AudioClip xSound;

	public AudioClip multiplierSound;

	public AudioClip stampSound;

	public SliderScript musicVolume;

	public SliderScript soundVolume;

	private static AudioControllerScript _instance;

	public static AudioControllerScript Instance => _instance;

	/// <summary>
	/// Loads saved levels and falls back to 0.8 when no key exists yet; if a second instance wakes
	/// later, it replaces _instance.
	/// </summary>
	private void Awake()
	{
		_instance = this;
		musicVolume.range = PlayerPrefs.GetFloat("MusicVolume", 0.8f);
		soundVolume.range = PlayerPrefs.GetFloat("SoundVolume", 0.8f);
	}

	private void Start()
	{
		PlayMenuMusic();
	}

	/// <summary>
	/// Runs when focus is gained and when it is lost, so levels are written even when the app is
	/// suspended and never reaches OnApplicationQuit.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		PlayerPrefs.SetFloat("MusicVolume", musicVolume.range);
		PlayerPrefs.SetFloat("SoundVolume", soundVolume.range);
	}

	private void OnApplicationQuit()
	{
		PlayerPrefs.SetFloat("MusicVolume", musicVolume.range);
		PlayerPrefs.SetFloat("SoundVolume", soundVolume.range);
	}

	/// <summary>
	/// Only the music and one-shot sources are compared; the magnet and invulnerability sources are
	/// set in the same block as soundssource, so after each change detected here all three carry
	/// the same level.
	/// </summary>
	private void Update()
	{
		if (mainMusicsource.volume != musicVolume.range)
		{
			mainMusicsource.volume = musicVolume.range;
		}
		if (soundssource.volume != soundVolume.range)
		{
			soundssource.volume = soundVolume.range;
			sourceForMagnet.volume = soundVolume.range;
			sourceForInvulnerability.volume = soundVolume.range;
		}
	}

	/// <summary>
	/// Registers a waterfall source once, ignoring duplicates, then gives every registered source
	/// the current sound volume; Update does not touch these sources, so they keep the level that
	/// was in effect when the latest source was added.
	/// </summary>
	public void AddWaterfallSourve(AudioSource source)
	{
		if (!waterfallSources.Contains(source))
		{
			waterfallSources.Add(source);
		}
		for (int i = 0; i < waterfallSources.Count; i++)
		{
			waterfallSources[i].volume = soundssource.volume;
		}
	}

	public void PlayMenuMusic()
	{
		mainMusicsource.clip = menuMusic;
		mainMusicsource.Play();
	}

	public void PlayGameMusic()
	{
		// Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
		// picked; an empty array gives index 0 and throws.
		mainMusicsource.clip = gameMusic[Random.Range(0, gameMusic.Length)];
		mainMusicsource.Play();
	}

	public void PlayRoar()
	{
		soundssource.PlayOneShot(roarSound);
	}

	public void PlayJump()
	{
		// CURRENT_PLAYER 0 picks the first clip, and any other value, including GameController's
		// default of 1, picks the Female variant; the damage, slide-after-jump, burn and splash
		// methods use the same rule.
		soundssource.PlayOneShot((GameController.CURRENT_PLAYER == 0) ? jumpSound : jumpFemaleSound);
	}

	public void PlaySlide()
	{
		soundssource.PlayOneShot(slideSound);
	}

	public void PlayDamage()
	{
		soundssource.PlayOneShot((GameController.CURRENT_PLAYER == 0) ? damageSound : damageFemaleSound);
	}

	public void PlayDamageDead()
	{
		soundssource.PlayOneShot((GameController.CURRENT_PLAYER == 0) ? damageDeadSound : damageDeadFemaleSound);
	}

	public void PlaySlideAfterJump()
	{
		soundssource.PlayOneShot((GameController.CURRENT_PLAYER == 0) ? slideAfterJumpSound : slideAfterJumpFemaleSound);
	}

	public void PlayAchievement()
	{
		soundssource.PlayOneShot(achievemntCompletedSound);
	}

	public void PlayBurn()
	{
		soundssource.PlayOneShot((GameController.CURRENT_PLAYER == 0) ? burnSound : burnFemaleSound);
	}

	public void PlayWaterSplash()
	{
		soundssource.PlayOneShot((GameController.CURRENT_PLAYER == 0) ? vodaSplashSound : vodaSplashFemaleSound);
	}

	public void PlayAbilityReady()
	{
		soundssource.PlayOneShot(abilityReadySound);
	}

	public void PlayCollectPowerUp()
	{
		soundssource.PlayOneShot(collectPowerUpSound);
	}

	/// <summary>
	/// Assigning the clip and calling Play restarts it from the beginning if it is already playing.
	/// </summary>
	public void PlayMagnetActive()
	{
		sourceForMagnet.clip = magnetSound;
		sourceForMagnet.Play();
	}

	public void StopMagnetActive()
	{
		sourceForMagnet.Stop();
	}

	public void PlayInvulnerabilityActive()
	{
		sourceForInvulnerability.clip = invulnerabilitySound;
		sourceForInvulnerability.Play();
	}

	public void StopInvulnerabilityActive()
	{
		sourceForInvulnerability.Stop();
	}

	public void PlayCoinSound()
	{
		// Uses the same random index rule as PlayGameMusic, so coinsSounds must not be empty.
		soundssource.PlayOneShot(coinsSounds[Random.Range(0, coinsSounds.Length)]);
	}

	public void PlayExplosion()
	{
		soundssource.PlayOneShot(explosionSound);
	}

	public void PlayClickButton()
	{
		soundssource.PlayOneShot(buttonSound);
	}

	public void PLayChangeOutfit()
	{
		soundssource.PlayOneShot(changeOutfitSound);
	}

	public void PLayNewRecord()
	{
		soundssource.PlayOneShot(newRecordSound);
	}

	public void PlayOstne()
	{
		soundssource.PlayOneShot(ostneSound);
	}

	public void PlayX()
	{
		soundssource.PlayOneShot(xSound);
	}

	public void PlayMultiplier()
	{
		soundssource.PlayOneShot(multiplierSound);
	}

	public void PlayStamp()
	{
		soundssource.PlayOneShot(stampSound);
	}

	/// <summary>
	/// value must be a valid index into fajkySounds, and it is not range-checked here.
	/// </summary>
	public void PlayFajka(int value)
	{
		soundssource.PlayOneShot(fajkySounds[value]);
	}
}
