/*
 * Plays looping background music from Audio/Music/<enum name> on its own AudioSource, gated by the
 * audio_music flag in GameContext.
 */
using UnityEngine;
using jalriNor.Cs;

public class MusicController : UnityTUSingleton<MusicController>
{
	public MusicType curMusic;

	void Awake()
	{
		gameObjectCached.AddComponent<AudioSource>();
		gameObjectCached.AddComponent<AudioListener>();
	}
	
	//音乐的开启和关闭
	public void SetMusicVolume()
	{
		Singleton<GameContext>.Instance.audio_music=!Singleton<GameContext>.Instance.audio_music;
		if(Singleton<GameContext>.Instance.audio_music)
		{
			Play(curMusic);
		}
		else
		{
			audio.Stop();
		}
	}

    //播放背景音乐
	public void Play(MusicType type)
	{

		if(Utils.IsLowerProfilerNormal()){
			return;
		}
		
		// curMusic is stored even when the flag is off, so SetMusicVolume can start it when music
		// is turned back on.
		curMusic=type;
		audio.clip = ResourcesManager.singleton.Load<AudioClip>(string.Format("Audio/Music/{0}",type.ToString()));
		audio.loop = true;
		audio.volume=0.3f;
		if(Singleton<GameContext>.Instance.audio_music)
		{
			audio.Play();
		}
	}
}
