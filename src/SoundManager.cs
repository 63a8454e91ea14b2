using UnityEngine;

/// <summary>
/// Plays battle sounds through one AudioSource per SOUNDTYPE. Each clip is loaded from
/// Resources under "Sounds/" plus the enum name.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private AudioSource[] sources;

	private void Awake()
	{
		sources = new AudioSource[(int)SOUNDTYPE.MAX];

		for(int i=0; i<(int)SOUNDTYPE.MAX; ++i)
		{
			AudioSource source = gameObject.AddComponent<AudioSource>() as AudioSource;
			source.clip = (AudioClip) Resources.Load("Sounds/" + ((SOUNDTYPE)i).ToString(), typeof(AudioClip));
			source.playOnAwake = false;
			sources[i] = source;
		}
	}

	/// <summary>
	/// Indexes outside 0..MAX-1, including MAX and the range aliases after it, are ignored.
	/// </summary>
	private bool IsValid(SOUNDTYPE type)
	{
		return (int)type >= 0 && (int)type < (int)SOUNDTYPE.MAX;
	}

	public void PlayByType(SOUNDTYPE type, bool isLoop = false)
	{
		if(IsValid(type))
		{
			sources[(int)type].loop = isLoop;
			sources[(int)type].Play();
		}
	}

	/// <summary>
	/// PlayOneShot lets the same effect overlap itself, so every unit that hits is heard.
	/// </summary>
	public void PlayEffectByType(SOUNDTYPE type)
	{
		if(IsValid(type))
			sources[(int)type].PlayOneShot(sources[(int)type].clip);
	}

	/// <summary>
	/// Restarts the type's own source instead of layering a new shot, so a sound that several
	/// squads trigger at the same moment (EXP_UP after a kill) is heard once.
	/// </summary>
	public void PlayEffectByTypeOnce(SOUNDTYPE type)
	{
		PlayByType(type, false);
	}

	public void Stop(SOUNDTYPE type)
	{
		if(IsValid(type))
			sources[(int)type].Stop();
	}

	public void StopAll()
	{
		for(int i=0; i<(int)SOUNDTYPE.MAX; i++)
		{
			this.Stop((SOUNDTYPE)i);
		}
	}

	public void VolumeControl_BG(bool soundOn)
	{
		SetVolume(SOUNDTYPE.BG_START, SOUNDTYPE.BG_END, soundOn);
	}

	public void VolumeControl_SFX(bool soundOn)
	{
		SetVolume(SOUNDTYPE.SFX_START, SOUNDTYPE.SFX_END, soundOn);
	}

	// start..end 범위(양 끝 포함)의 볼륨을 켜거나 끈다.
	private void SetVolume(SOUNDTYPE start, SOUNDTYPE end, bool soundOn)
	{
		float vol = 0f;
		if(soundOn)	vol = 1f;

		for(int i = (int)start ; i <= (int)end ; ++i)
		{
			sources[i].volume = vol;
		}
	}
}
