/*
 * Plays sound effects and looping background music through AudioSource components that Awake adds
 * to this persistent object, one per effect category, reached through the static instance. Effects
 * either restart a source's fixed clip with Play, which cuts off its earlier playback, or layer a
 * chosen clip with PlayOneShot. Music changes through a coroutine that crossfades a newly added
 * source against the old one and then destroys the old one. Drag and hit sounds are rate-limited
 * by flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour 
{
	public float dragVolume = 1;
	
	public AudioClip[] dragSound;
	
	/// <summary>
	/// Current music source; it stays null until the first crossfade starts, and PlayingBgMusic
	/// reports exactly that.
	/// </summary>
	private AudioSource bg = null;
    private AudioSource drag = null;
	
	public float bgVolume = 1;

    public float passVolume = 1;
    public AudioClip passSound;

    public float crossVolume = 1;
    public AudioClip crossSound;

    public float releaseVolume = 1;
    public AudioClip[] releaseSound;

    private AudioSource pass = null;

    private AudioSource release = null;

    public string[] bgMusic;
	
	public float bounceVolume = 1;
	public AudioClip[] bounceSound;
    private AudioSource bounce = null;
	
	public float hitVolume = 1;
	public AudioClip[] hitSound;
    private AudioSource hit = null;



    public float starVolume = 1;
	public AudioClip[] starSound;
    private AudioSource star = null;



    public float levelClearVolume = 1;
	public AudioClip[] levelClearSound;
    private AudioSource levelClear = null;

    public AudioClip damageSound;
    private AudioSource damage = null;

    public float damageVolume = 1;
    public float uiVolume = 1;
    public float speedupVolume = 1;
    public float bounceballVolume = 1;

    public AudioClip uiSound;
    private AudioSource ui = null;

    public AudioClip speedupSound;
    private AudioSource speedup = null;

    public AudioClip bounceballSound;
    private AudioSource bounceball = null;

    public float newHighScoreVolume = 1;
    public AudioClip newHighScoreSound;
    private AudioSource newHighScore = null;

	[HideInInspector]
	public bool mute = false;
	
	public void StopDragSound()
	{
		dragged = false;
	}

	private bool dragged = false;

	/// <summary>
	/// Only the first request after StopDragSound or start-up plays; repeated calls while dragged
	/// is set are ignored, whatever index they pass.
	/// </summary>
	public void PlayDragSound(int index)
	{
        if (!dragged)
        {
            drag.PlayOneShot(dragSound[index]);
            dragged = true;
        }
	}
	
	public static AudioManager instance = null;

	/// <summary>
	/// Index of the track last requested; because it starts at 1, a first request for index 1
	/// starts no music.
	/// </summary>
	private int curBgMusic = 1;
	
	/// <summary>
	/// The new source starts silent with the clip loaded from Resources under BGM/, takes over bg
	/// at once, and copies the old source's mute flag so a crossfade does not unmute music.
	/// </summary>
	IEnumerator ChangeBgMusic(int index, int fade)
	{
		AudioSource newBg = gameObject.AddComponent<AudioSource>();
		newBg.volume = 0;
		
		newBg.loop = true;
		newBg.clip = (AudioClip)Resources.Load("BGM/" + bgMusic[index], typeof(AudioClip));
		
		newBg.Play();
		
		
		AudioSource oldBg = bg;
		bg = newBg;
		

		if(oldBg)
			bg.mute = oldBg.mute;
		
		// Each of the fade - 1 steps, 0.05 s apart, moves both volumes by bgVolume / fade; fade 40
		// with bgVolume 1 gives 0.025 per step over about 1.95 s, and the final assignment then
		// snaps the new source to bgVolume. A fade of 1 or less skips the loop and switches at
		// once.
		float vDelta = bgVolume / fade;

        for (int i = fade - 1; i > 0; i--)
		{
			if(oldBg)
			{
				oldBg.volume = Mathf.Clamp01(oldBg.volume - vDelta);
			}
			
			newBg.volume = Mathf.Clamp01(newBg.volume + vDelta);
			
			yield return new WaitForSeconds(0.05f);
		}
		
		if(oldBg)
		{
			DestroyImmediate(oldBg);
		}
		
		newBg.volume = bgVolume;
	}
	
	public void PlayBgMusic(int index)
	{
		PlayBgMusic(index, 40);
	}

	/// <summary>
	/// Does nothing when index is already the current track, so repeated calls do not restart the
	/// music.
	/// </summary>
	public void PlayBgMusic(int index, int fade)
	{
		if(curBgMusic != index)
		{
			curBgMusic = index;
			StartCoroutine(ChangeBgMusic(index, fade));
		}
	}

	// Use this for initialization
	void Awake () 
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		// Volumes are copied into the sources only here, so changing the public volume fields
		// later does not change these effects.
		drag = gameObject.AddComponent<AudioSource>();
		drag.volume = dragVolume;
		
        pass = gameObject.AddComponent<AudioSource>();
        pass.clip = passSound;
        pass.playOnAwake = false;
        pass.volume = passVolume;

        release = gameObject.AddComponent<AudioSource>();
        release.volume = releaseVolume;

        damage = gameObject.AddComponent<AudioSource>();
        damage.clip = damageSound;
        damage.playOnAwake = false;
        damage.volume = damageVolume;

        ui = gameObject.AddComponent<AudioSource>();
        ui.clip = uiSound;
        ui.playOnAwake = false;
        ui.volume = uiVolume;

        bounce = gameObject.AddComponent<AudioSource>();
        bounce.volume = bounceVolume;
		
		hit = gameObject.AddComponent<AudioSource>();
		hit.volume = hitVolume;
		
		star = gameObject.AddComponent<AudioSource>();
        star.volume = starVolume;
		
		levelClear = gameObject.AddComponent<AudioSource>();
		levelClear.volume = levelClearVolume;

        speedup = gameObject.AddComponent<AudioSource>();
        speedup.clip = speedupSound;
        speedup.playOnAwake = false;
        speedup.volume = speedupVolume;

        bounceball = gameObject.AddComponent<AudioSource>();
        bounceball.clip = bounceballSound;
        bounceball.playOnAwake = false;
        bounceball.volume = bounceballVolume;

        newHighScore = gameObject.AddComponent<AudioSource>();
        newHighScore.clip = newHighScoreSound;
        newHighScore.playOnAwake = false;
        newHighScore.volume = newHighScoreVolume;
	}
	
	public bool PlayingBgMusic()
	{
		return bg != null;
	}
	
	public void PlayUISound()
	{
		ui.Play();
	}

    public void PlayNewHighScoreSound()
    {
        newHighScore.Play();
    }

	public void PlayBounceSound(int index, float force)
	{
        // Force maps linearly to volume and saturates at 10: force 5 plays at half volume, and 15
        // plays at full volume.
        float v = Mathf.Clamp01(force / 10);
		bounce.PlayOneShot(bounceSound[index], v);
	}
	
	bool hitted = false;

	/// <summary>
	/// Clears the flag one second later, so PlayHitSound sounds at most once per second.
	/// </summary>
	IEnumerator StopHitSound()
	{
		yield return new WaitForSeconds(1);
		hitted = false;
	}
	
	public void PlayHitSound()
	{
		if(!hitted)
		{
			hitted = true;
			StartCoroutine(StopHitSound());
            hit.PlayOneShot(hitSound[Random.Range(0, hitSound.Length)]);
		}
	}

    public void PlayDamageSound()
    {
        damage.Play();
    }

    public void PlayVictorySound()
    {
        pass.Play();
    }

    public void PlayLevelClearSound(int index)
    {
        levelClear.PlayOneShot(levelClearSound[index]);
    }


    public void PlayReleaseSound(int index)
    {
        release.PlayOneShot(releaseSound[index]);
    }
	
	public void PlayStarSound()
	{
		star.PlayOneShot(starSound[Random.Range(0, starSound.Length)]);
	}

    public void PlaySpeedupSound(float speed)
    {
        // Volume grows with the square of speed: speed 10 gives 100 / 200 = 0.5, and from about
        // 14.1 upward it is clamped to 1.
        speedup.PlayOneShot(speedupSound, Mathf.Clamp01(speed*speed/200f));
    }

    public void PlayBounceBallSound()
    {
        bounceball.Play();
    }

    /// <summary>
    /// Silences everything through AudioListener.volume, setting it to 0 or 1, and returns whether
    /// it was already 0 before this call.
    /// </summary>
    public bool Mute(bool m)
    {
        bool wasMuted = AudioListener.volume == 0;
        if (m)
            AudioListener.volume = 0;
        else
            AudioListener.volume = 1;
        mute = m;
        return wasMuted;
    }
}
