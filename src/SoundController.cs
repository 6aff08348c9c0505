/*
 * Plays one-shot sound effects from Audio/Sound/<enum name> on pooled copies of the
 * Audio/SoundObject prefab, gated by the audio_sound flag in GameContext.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Cs;

public class SoundController : UnityTUSingleton<SoundController>
{
	GameObject soundPre;
	void Awake()
	{
		soundPre=ResourcesManager.singleton.Load<GameObject>("Audio/SoundObject");
	}

	//声音的开启和关闭
	public void SetSoundVolume()
	{
		// Only flips the flag; sounds already playing are left alone.
		Singleton<GameContext>.Instance.audio_sound=!Singleton<GameContext>.Instance.audio_sound;
	}

	//播放音效
	public void Play(SoundType type)
	{
		if(Utils.IsLowProfilerHeavy()){
			return;
		}
		if(Singleton<GameContext>.Instance.audio_sound)
		{
			var soundGo=PoolManager.singleton.CreateEx(soundPre);
			var sound = soundGo.GetComponent<AudioSource>();
			sound.loop = false;
			sound.clip = ResourcesManager.singleton.Load<AudioClip>(string.Format("Audio/Sound/{0}", type.ToString()));
			sound.Play();
			// The object goes back to PoolManager after 6 seconds, whatever the clip length.
			StartCoroutine(DestroySoundGoDelay(soundGo, 6));
		}
	}
	public AudioSource PlayEx(SoundType type)
	{
		if(Utils.IsLowProfilerHeavy()){
			return null;
		}
		if(Singleton<GameContext>.Instance.audio_sound)
		{
			var soundGo=PoolManager.singleton.CreateEx(soundPre);
			var sound = soundGo.GetComponent<AudioSource>();
			sound.clip = ResourcesManager.singleton.Load<AudioClip>(string.Format("Audio/Sound/{0}", type.ToString()));
			// The clip is not played, loop is not set and no delayed return is scheduled; the
			// caller handles all three, and must also handle a null return.
			return soundGo.GetComponent<AudioSource>();
		}
		return null;
	}

	IEnumerator DestroySoundGoDelay(GameObject go, float time){
		yield return new WaitForSeconds (time);
		if(go){
			PoolManager.singleton.DestroyEx(go);
		}
	}
}
