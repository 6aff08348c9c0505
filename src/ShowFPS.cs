/*
 * Shows the frame rate at the top left, recomputed every f_UpdateInterval seconds of real time.
 */
using DG.Tweening;
using UnityEngine;

public class ShowFPS : MonoBehaviour {
	public float   f_UpdateInterval = 0.5f;

	private float   f_LastInterval;
	private int     i_Frames;
	private float   f_Fps;
	private GUIStyle style;

	// Use this for initialization
	void Start () {
		f_LastInterval = Time.realtimeSinceStartup;
		i_Frames = 0;
	}

	void OnGUI() {  
		string strFPS = "FPS:" + f_Fps.ToString ("f2");   
		GUI.Label(new Rect(0, 0, 200, 200), strFPS);   
	} 
	
	// Update is called once per frame
	void Update () {
		++i_Frames;

		if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
		{
			// Averages over the interval: e.g. 30 frames in 0.5 seconds gives 60;
			// realtimeSinceStartup ignores timeScale.
			f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
			i_Frames = 0;
			f_LastInterval = Time.realtimeSinceStartup;
		}

	}
}
