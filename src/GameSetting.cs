/*
 * Runs the settings drop-down. The settings button toggles a pop-up list with a horizontal scale
 * tween. Each list button plays a click sound and then toggles sound, music or push notifications,
 * or opens the producer dialog. After each toggle the icons are redrawn from the saved values in
 * GameContext, and hub camera dragging stays blocked while the list is open.
 */
using UnityEngine;
using DG.Tweening;

public class GameSetting : BaseBehaviour
{
	public UIButton soundBtn;
	public UIButton musicBtn;
    public UIButton gamePushBtn;
    public UIButton gameProducerBtn;
	public Transform gameProducerDialog;
    public UISprite setIconBg;
    public GameObject popList;

    private bool isOpen = false;

    void Start()
    {
		EventDelegate.Set(soundBtn.onClick , delegate(){
            SoundController.singleton.Play(SoundType.fx_button);
            SoundBtnCB();
        });

		EventDelegate.Set(musicBtn.onClick , delegate(){
            SoundController.singleton.Play(SoundType.fx_button);
            MusicBtnCB();
        });

		EventDelegate.Set(gamePushBtn.onClick , delegate(){
            SoundController.singleton.Play(SoundType.fx_button);
            GamePushBtnCB();
        });

		EventDelegate.Set(gameProducerBtn.onClick , delegate(){
            SoundController.singleton.Play(SoundType.fx_button);
            GameProducerBtnCB();
        });

        CheckIconStatus();
    }

    public void SettingBtnCB()
    {
        // Called from the main scene's setting button. Opening activates the list before scaling
        // it to 1. Closing scales it to 0 and deactivates it only when the tween completes.
        isOpen = !isOpen;
        if(isOpen)
        {
            popList.SetActiveRecursively(true);
			// A close still running would otherwise hide the list when it ends.
			popList.transform.DOKill();
			popList.transform.DOScaleX(1 , 0.1f).SetEase(Ease.InOutQuad);
            setIconBg.spriteName = "Background_red";
        }
        else
        {
			popList.transform.DOScaleX(0 , 0.1f).SetEase(Ease.InOutQuad).OnComplete(delegate()
            {
                popList.SetActiveRecursively(false);
            });
            setIconBg.spriteName = "Background_blue";
        }

        // Blocking the camera drag while the list is open stops swipes over it from turning the
        // camera.
        GameBaseData.singleton.canDragCamera = !isOpen;
    }
	
    private void CheckIconStatus()
    {     
		SetIconStatus(soundBtn.transform, jalriNor.Cs.Singleton<GameContext>.Instance.audio_sound);
		SetIconStatus(musicBtn.transform, jalriNor.Cs.Singleton<GameContext>.Instance.audio_music);
		SetIconStatus(gamePushBtn.transform, jalriNor.Cs.Singleton<GameContext>.Instance.game_push == 1);
    }

    /// <summary>
    /// On shows a blue background and hides the Icon_forbit overlay. Off shows a black background
    /// and the overlay.
    /// </summary>
    private void SetIconStatus(Transform t, bool isOn)
    {
        t.FindChild("Icon_forbit").GetComponent<UISprite>().enabled = !isOn;
        UISprite s = t.GetComponent<UISprite>();
        if (isOn)
        {
            s.spriteName = "Background_blue";
        }
        else
        {
            s.spriteName = "Background_black";
        }
    }

    private void SoundBtnCB()
    {
        // The icons are re-read from GameContext afterwards, so they show whatever value the
        // controller stored.
        SoundController.singleton.SetSoundVolume();
        CheckIconStatus();
    }

    private void MusicBtnCB()
    {
        MusicController.singleton.SetMusicVolume();
        CheckIconStatus();
    }
 
    private void GamePushBtnCB()
    {
		// Toggles between 0 and 1. Any other stored value is left unchanged.
		if (jalriNor.Cs.Singleton<GameContext>.Instance.game_push == 1)
        {
			jalriNor.Cs.Singleton<GameContext>.Instance.game_push = 0;
        }
		else if (jalriNor.Cs.Singleton<GameContext>.Instance.game_push == 0)
        {
			jalriNor.Cs.Singleton<GameContext>.Instance.game_push = 1;
        }

        CheckIconStatus();
    }

    private void GameProducerBtnCB()
    {
        gameProducerDialog.GetComponent<GameProducerDialogUI>().Open();
    }
}
