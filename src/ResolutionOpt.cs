/*
 * Fits a 480x800 design size to the screen's aspect ratio and applies it at Start and on resume.
 */
using UnityEngine;

public class ResolutionOpt : BaseBehaviour {
	int scaleWidth=0,scaleHeight=0;
	void Start () {
		setDesignContentScale();
	}

	void Update()
	{

	}

	public void setDesignContentScale()
	{ 
		if (scaleWidth == 0 && scaleHeight == 0)
		{
			float screenWidth=Screen.currentResolution.width;
			float screenHeight=Screen.currentResolution.height;
			
			int designWidth = 480,designHeight = 800;
			float designHWRatio=designWidth/(float)designHeight;//设计分辨比例
			float hwRatio=screenWidth/screenHeight;
			if(designHWRatio<hwRatio){
				designWidth=Mathf.FloorToInt(designHeight*hwRatio);
			}else if(designHWRatio>hwRatio){
				// For a 1080x1920 screen the ratio is 0.5625, below 0.6, so the height becomes
				// floor(480/0.5625) = 853.
				designHeight=Mathf.FloorToInt(designWidth/hwRatio);
			}
			
			float scaleRatio=designWidth/screenWidth;
			if (scaleRatio<1)
			{
				scaleWidth=designWidth;
				scaleHeight=designHeight;
			}
		}
		if (scaleWidth > 0 && scaleHeight > 0)
		{
			// Each call flips the width's parity, so 480 becomes 481 and the next call gives 480
			// again.
			if(scaleWidth % 2==0){++scaleWidth;}
			else{--scaleWidth;}
			Screen.SetResolution (scaleWidth, scaleHeight, true);
		}
	}
	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
		}
		else
		{
			setDesignContentScale();
		}
	}
}
