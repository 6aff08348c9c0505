/*
 * Scrolls the renderer's main texture offset while playing, so the cloud texture drifts. Play
 * restarts from zero and Stop freezes the offset.
 */
using UnityEngine;

public class GoingNutsCloudMove : BaseBehaviour 
{
	private float m_SpeedU = 0.01f;
	
	private float m_SpeedV = 0;

	private bool isPlay;

	private Vector2 uv;

	private float updateTime;

	private void Start()
	{
		uv = new Vector2(m_SpeedU, m_SpeedV);
	}

	public void Play()
	{
		updateTime = 0;
		isPlay = true;
	}

	public void Stop()
	{
		isPlay = false;
	}

	private void Update()
	{
		if(isPlay)
		{
			// The clock gains a fixed 0.02 each frame, so with speed 0.01 the offset moves 0.0002
			// per frame.
			updateTime += 0.02f;

			uv.x = updateTime * m_SpeedU;
			uv.y = updateTime * m_SpeedV;

			if(renderer)
			{
				renderer.material.mainTextureOffset = uv;
			}
		}
	}
}
