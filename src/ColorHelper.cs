/*
 * Holds inspector-set colors on a TUSingleton subclass; Awake only defers to the base class.
 */
using DG.Tweening;
using UnityEngine;

public class ColorHelper : TUSingleton<ColorHelper> {
	public Color titleColor;
	public Color titleColor2;
	public Color gamePropNumColor_min;
	public Color gamePropNumColor_normal;
	public Color gamePropNumColor_max;


	public override void Awake ()
	{
		base.Awake ();
	}
}
