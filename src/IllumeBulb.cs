/*
 * Drives a bulb-light effect on children named 1 to childCount, each with a Light_01/Light_01a
 * renderer. Every delay seconds Update either lights the next bulb white in a chase, or, while
 * isStop is true, flashes all bulbs between white and the stored color.
 */
using UnityEngine;

//灯泡效果
public class IllumeBulb : TUSingleton<IllumeBulb> {
	private const int startIndex = 1;
	private Color cl;
	private bool mStarted;
	private float mStartTime;
	private int index;
	private bool isBright;
	public bool isStop = false;
	public float delay = 1 ;
	public IllumeBulb (){}
	public override void Awake()
	{
		base.Awake();
	}
	void Start () {
		index=startIndex;
		InstanceBulbs();
	}
	void Update()
	{
		if(!mStarted)
		{
			mStarted=true;
			mStartTime = RealTime.time+delay;		
		}

		if (RealTime.time < mStartTime) return;
		
		mStartTime = RealTime.time+delay;

		if(!isStop){
			if(index==startIndex) Reset(cl);
			transformCached.FindChild( index + "/Light_01/Light_01a").GetComponent<Renderer>().sharedMaterial.color= Color.white;
			// With 3 children the ticks go: reset and light 1, then light 2, then light 3 and
			// wrap, so lit bulbs build up until the next reset.
			if(index>=transformCached.childCount){
				index=startIndex;	
			}else{
				index++;
			}
		}else{
			Breathing();
		}
	}
	void OnDisable()
	{
		mStarted = false;
	}
	
	void InstanceBulbs()
	{
		for(int i=startIndex;i<=transformCached.childCount;i++)
		{
			Transform bulbTransform=transformCached.FindChild(i +"/Light_01/Light_01a");
			if(bulbTransform){
				Material mtl = bulbTransform.GetComponent<Renderer>().material;
				// cl keeps the color of the last bulb found, and Reset later gives that color to
				// every bulb.
				cl=mtl.color; 
				mtl.color=new Color(mtl.color.r, mtl.color.g, mtl.color.b, mtl.color.a);
			}else{
				Debug.LogWarning("Bulb Path is Wrong!");
			}
		}
	}
	void Reset(Color color)
	{
		for(int i=startIndex;i<=transformCached.childCount;i++)
		{
			transformCached.FindChild(i + "/Light_01/Light_01a").GetComponent<Renderer>().material.color=color;
		}
	}
	void Breathing()
	{
		index=startIndex;
		isBright=!isBright;
		if(isBright){
			Reset(Color.white);	
		}else{
			Reset(cl);
		}
	}
}
