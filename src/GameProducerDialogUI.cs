/*
 * Shows a closable dialog that stops camera dragging while it is open. OnEnable clears
 * GameBaseData.canDragCamera. The close button and a tap on the background both play the
 * window-close animation, and only when it finishes does Close deactivate the object and allow
 * dragging again.
 */
using UnityEngine;

public class GameProducerDialogUI : BaseBehaviour 
{
	public UIButton close;																			//关闭按钮
	public UIButton closeBg;																		//点击背景关闭
	
	#region 生命周期函数
	void OnEnable()
	{
		GameBaseData.singleton.canDragCamera = false;
	}
	
	/// <summary>
	/// 开始函数
	/// </summary>
	void Start () 
	{
		EventDelegate.Set(close.onClick, delegate()
		                  {
			Utils.UIModel_window_close(transformCached, delegate() 
			                           {
				Close();
			});
		});
		
		EventDelegate.Set (closeBg.onClick, delegate() 
		                   {
			Utils.UIModel_window_close(transformCached, delegate() 
			                           {
				Close();
			});
		});
	}
	#endregion
	
	private void Close()
	{
		gameObjectCached.SetActiveRecursively(false);
		GameBaseData.singleton.canDragCamera = true;
	}
	
	/// <summary>
	/// 打开
	/// </summary>
	public void Open()
	{
		Utils.UIModel_window_open (transformCached, null);
	}
}
