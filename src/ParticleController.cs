/*
 * Controls the particle systems under its object. It can start them all one second after Start,
 * hide their renderers without stopping them, or switch the whole hierarchy on and off.
 */
using System.Collections;
using UnityEngine;

public class ParticleController : BaseBehaviour
{
	public bool playOnAwake = false;
	public bool Enabled{
		get{ return m_enabled;}
	}
	ParticleSystem[] particles;
	ParticleSystemRenderer[] parRenderers;
	private bool m_isPlaying = false;
	private bool m_enabled = true;
	
	void Awake ()
	{
		parRenderers = GetComponentsInChildren <ParticleSystemRenderer>();
		particles = GetComponentsInChildren <ParticleSystem>();
	}
	
	
	void Start()
	{
		if(playOnAwake){
			StartCoroutine(DelayAwake(1f));
		}
	}
	
	
	IEnumerator DelayAwake(float delay)
	{
		yield return new WaitForSeconds(delay);
		for(int i=0;i<particles.Length;i++)
		{
			particles[i].playOnAwake = true;
			particles[i].Play();
		}
	}
	
	public void SetEnable(bool state)
	{
		m_enabled = state;
		// Only renderers change, so systems keep simulating while hidden; Enabled reports the last
		// state set here.
		for(int i=0;i < parRenderers.Length;i++)
		{
			parRenderers[i].enabled = state;
		}
	}
	
	
	public void SetActive (bool state)
	{
		if (state)
			Play ();
		else
			Stop ();
	}
	
	public void Play ()
	{
		m_isPlaying = true;
		// Deactivating the object in Stop also ends a DelayAwake coroutine that is still waiting.
		gameObjectCached.SetActiveRecursively(m_isPlaying);
	}
	
	public void Stop ()
	{
		m_isPlaying = false;
		gameObjectCached.SetActiveRecursively(m_isPlaying);	
	}
}
