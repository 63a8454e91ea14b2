/*
 * Loads each UI clip from Resources "Sounds_ui/" into its own AudioSource at Awake, keyed by clip
 * name, and plays or stops clips by UISOUND index or by name. One background track is tracked in
 * currentBG through SetBG. GetAudionHandle adds extra independent sources, which callers drive by
 * the integer handle it returns. An effect on/off flag kept in PlayerPrefs under "EFFECT" gates
 * every Play path, including looping background music.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISoundManager : MonoBehaviour
{
	[SerializeField]
	private static string[] strSoundName = new string[]{ "bg_battlecamp", "bg_title_worldmap", "click_ui", "equipin", "gold_collect", "rankup", "hero_renew", "start", "slotopen"};

	/// <summary>
	/// Per-sound starting volume, indexed like strSoundName.
	/// </summary>
	static float[] VOLUMES = new float[] {1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f};

	private Dictionary<string, AudioSource> _soundDictionary;

	public const string MUSIC	= "MUSIC";
	public const string EFFECT  = "EFFECT";

	const float PITCH_GAP = 0.1f;
	const float PITCH_MIN = 1;
	const float PITCH_MAX = 2;

	public List<AudioSource> soundHandler = new List<AudioSource>();
	private int iii;

	private bool isEffectOn = true;

	private UISOUND currentBG = UISOUND.MAX;
	private float bumpinPitch = PITCH_MIN;

	private void Awake()
	{
		_soundDictionary = new Dictionary<string, AudioSource>();
		
		AudioSource source;
		AudioClip clip;
		string filename;
		
		for(int i=0; i<(int)UISOUND.MAX; ++i)
		{
			filename = "Sounds_ui/"+strSoundName[i];
			clip = (AudioClip) Resources.Load(filename, typeof(AudioClip));
			source = gameObject.AddComponent<AudioSource>() as AudioSource;
			source.clip = clip;
			source.playOnAwake = false;
			source.volume = VOLUMES[i];
			// The key is the loaded clip's own name, while lookups use strSoundName entries, so
			// each clip asset name must equal its table entry to be found.
			_soundDictionary.Add (source.clip.name, source);
		}
		
		Resources.UnloadUnusedAssets();

		// On first run the effect flag defaults to 1 (on).
		if(!PlayerPrefs.HasKey(EFFECT))
		{ 
			PlayerPrefs.SetInt(EFFECT, 1);
		}

		int isEffect = PlayerPrefs.GetInt(EFFECT, 1);
		if(isEffect == 0)
		{
			isEffectOn = false;
		}
		else
		{
			isEffectOn = true;
		}
	}

	public bool GetEffectOnOff()
	{
		return isEffectOn;
	}

	/// <summary>
	/// Writes PlayerPrefs only when the value changes; sounds already playing are not stopped.
	/// </summary>
	public void SetEffectOnOff(bool enable)
	{
		if(isEffectOn != enable)
		{
			isEffectOn = enable;
			
			int value = 0;
			if(isEffectOn)
				value = 1;
			
			PlayerPrefs.SetInt(EFFECT, value);
		}
	}
	
	/// <summary>
	/// type에 해당하는 배경사운드로 변경, type == UISOUND.MAX 이면 재생중인거 꺼버림.
	/// </summary>
	/// <param name="newBG">배경음.</param>
	public void SetBG(UISOUND newBG, bool isForce = false)
	{
		// Without isForce, asking for the current track does nothing, so it keeps playing without
		// restarting. With isForce the track is stopped and started again.
		if(!isForce)
		{
			if(currentBG != newBG)
			{
				Stop(currentBG);

				currentBG = newBG;
				PlayByType(currentBG, true);
			}
		}
		else
		{
			Stop(currentBG);
			
			currentBG = newBG;
			PlayByType(currentBG, true);
		}
	}
	
	/// <summary>
	/// 지금 배경으로 설정된 배경음의 sClip 을 반환한다.
	/// </summary>
	/// <returns>배경음 sClip</returns>
	public UISOUND GetBG()
	{
		return currentBG;
	}

	public void PlayByType(UISOUND type, bool isLoop = false)
	{
		if((int)type >= 0 && (int)type < (int)UISOUND.MAX)
			this.Play(strSoundName[(int)type], isLoop);
	}

	public void Play(string soundName, bool isLoop = false)
	{
		Play (soundName, 1f, isLoop);
	}
	
	public void Play(string soundName, float pitch, bool isLoop = false)
	{
		if(isEffectOn && _soundDictionary.ContainsKey(soundName)) 
		{
			_soundDictionary[soundName].pitch = pitch;
			_soundDictionary[soundName].loop = isLoop;
			_soundDictionary[soundName].Play();
		}
	}
	
	/// <summary>
	/// Plays through Play at pitch 1 without looping, which restarts the shared source. PlayEffect
	/// uses PlayOneShot instead, so repeated calls can overlap.
	/// </summary>
	public void PlayEffectByType(UISOUND type)
	{
		if((int)type >= 0 && (int)type < (int)UISOUND.MAX)
			this.Play(strSoundName[(int)type]);
	}

	public void PlayEffect(string soundName)
	{
		if(isEffectOn && _soundDictionary.ContainsKey(soundName))
			_soundDictionary[soundName].PlayOneShot(_soundDictionary[soundName].clip);
	}
	
	public void StopAll()
	{	
		for(int i=0; i<(int)UISOUND.MAX; i++)
		{
			this.Stop((UISOUND)i);
		}
		
		StopAllbyHandle();
	}

	public void VolumeControl_BG(bool soundOn)
	{
		float vol = 0f;
		if(soundOn)	vol = 1f;
		
		// Entries 0 and 1 are the two background tracks in strSoundName.
		for(int i = 0 ; i <= 1 ; ++i)
		{
			_soundDictionary[strSoundName[i]].volume = vol;
		}
	}

	public void VolumeControl_SFX(bool soundOn)
	{
		float vol = 0f;
		if(soundOn)	vol = 1f;
		
		// Entries 2 to 8 are the effect sounds in strSoundName.
		for(int i = 2 ; i <= 8 ; ++i)
		{
			_soundDictionary[strSoundName[i]].volume = vol;
		}
	}

	//type에 해당하는 사운드 정지.
	public void Stop(UISOUND type)
	{   
		if((int)type >= 0 && (int)type < (int)UISOUND.MAX)
			Stop(strSoundName[(int)type]);
	}
	
	public void Stop(string soundName)
	{   
        if(_soundDictionary.ContainsKey(soundName))
        {
			_soundDictionary[soundName].Stop();
		}
	}
	
	/// <summary>
	/// Each call adds a new AudioSource with the type's clip and volume and returns its index in
	/// soundHandler. Entries are never removed, so a returned handle stays valid. Handles are
	/// checked only against the upper bound.
	/// </summary>
	public int GetAudionHandle(UISOUND type)
	{
		int currentIndex = soundHandler.Count;
		AudioSource source;

		source = gameObject.AddComponent<AudioSource>() as AudioSource;
		source.clip = _soundDictionary[strSoundName[(int)type]].clip;
		source.playOnAwake = false;
		source.volume = VOLUMES[(int)type];

		soundHandler.Add(source);

		return currentIndex;
	}
	
	public void PlayByHandle(int handle, bool isLoop = false)
	{
		if(isEffectOn && handle < soundHandler.Count)
		{
			soundHandler[handle].loop = isLoop;
			soundHandler[handle].Play();
		}
	}
	
	public void StopByHandle(int handle)
	{
		if(handle < soundHandler.Count)
		{
			soundHandler[handle].Stop();
		}
	}
	
	public void StopAllbyHandle()
	{
		for(int i = 0 ; i < soundHandler.Count ; i++)
		{
			soundHandler[i].Stop();
		}
	}

	/// <summary>
	/// Pausing stops every sound. Resuming restarts the current background track only when the
	/// loaded scene name contains "menu" or "title".
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			StopAll();
			//Work For adbrix
			ZAdbrix.EndSession();	
		}
		else
		{
			//타이틀이면 bg 재생시전
			if(Application.loadedLevelName.Contains("menu") || Application.loadedLevelName.Contains("title") )
			{
				if(currentBG != UISOUND.MAX)
				{
					PlayByType(currentBG, true);
				}
			}

			//Work For adbrix
			ZAdbrix.StartSession();	
		}
	}
}
