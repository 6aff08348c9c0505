/*
 * Shows a seven-slot weekly login reward panel and lets the player claim each day's reward once.
 * On enable it loads the reward table and works out each slot's status from today's weekday and
 * the claimed-days bit field in GameContext. It then binds and draws every slot. A claim sets that
 * day's bit, adds the reward amount to the key-value pref keyed by the reward id, rechecks all
 * statuses and closes the panel once nothing is left to claim. Camera dragging stays off until the
 * close animation ends.
 */
using UnityEngine;
using jalriNor.Excel;
using System.Collections.Generic;

public class DaliyRewardUI : BaseBehaviour
{
	public enum RewardStaus
	{
		received,
		unReceive,
		cannotReceive,
	}
	public Transform rewards;
	public UIButton backBtn;
	private bool canReceive;
	private List<DaliyReward> daliyRewardInfo;
	/// <summary>
	/// One status per slot, indexed from 0 for Day1; RewardStatusCheck fills it, and UpdateUI and
	/// RewardButtonCB read it.
	/// </summary>
	private RewardStaus[] rewardStatus = new RewardStaus[7];
	
	private void OnEnable()
	{
		EventDelegate.Set(backBtn.onClick,()=>{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
			ClosePage();
		});
		
		daliyRewardInfo = GameMain.ins.model.SelectAll<DaliyReward>();
		RewardStatusCheck();
		RefreshUI();
		Utils.UIModel_window_open(transformCached,null);
		GameBaseData.singleton.canDragCamera = false;
	}
	
	
	private void ClosePage()
	{
		Utils.UIModel_window_close(transformCached,()=>{
			gameObjectCached.SetActiveRecursively(false);
			GameBaseData.singleton.canDragCamera = true;
		});
	}
	
	private void RefreshUI()
	{
		for(int i = 0;i < rewards.childCount;i++)
		{
			var btn = rewards.FindChild("Reward" + (i + 1));
			var day = btn.FindChild("Day").GetComponent<UILabel>();
			day.text = "Day" + (i + 1);
			// A per-iteration copy, so each button's lambda keeps its own slot index instead of
			// the shared loop variable.
			var index = i;
			EventDelegate.Set(btn.GetComponent<UIButton>().onClick,()=>{
				UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_get_tickets);
				RewardButtonCB(index);
			});
			UpdateUI(index);
		}
	}
	
	private void RewardStatusCheck()
	{
		int curDay = GameBaseData.singleton.GetWeekDays();
		int daliyValue = jalriNor.Cs.Singleton<GameContext>.Instance.dayliy_reward;
		canReceive = false;
		Debug.Log("Daliy: weekDay = " + curDay + " --- login value " + daliyValue);
		for(int i = 0;i < rewards.childCount;i++)
		{
			// Slots up to and including today's weekday are claimable and later slots stay locked;
			// any claimable slot whose bit is still 0 sets canReceive.
			if(i <= curDay)
			{
				if(Utils.GetFlagValue(daliyValue,i) == 0)
				{
					rewardStatus[i] = RewardStaus.unReceive;
					canReceive = true;
				}
				else
				{
					rewardStatus[i] = RewardStaus.received;
				}
			}
			else
			{
				rewardStatus[i] = RewardStaus.cannotReceive;
			}
		}
	}
	
	private void RewardButtonCB(int index)
	{
		int daliyValue = jalriNor.Cs.Singleton<GameContext>.Instance.dayliy_reward;
		if(Utils.GetFlagValue(daliyValue,index) == 0)
		{
			// Marks the day claimed; for index 2 this adds 4 to the bit field, and the flag check
			// above keeps the same bit from being added twice.
			jalriNor.Cs.Singleton<GameContext>.Instance.dayliy_reward += 1<<index;
			var contentId = daliyRewardInfo[index].reward_id;
			var num = daliyRewardInfo[index].reward_num;
			var orignal = jalriNor.Cs.Singleton<GameContext>.Instance.GetKvPref<int>(contentId);
			var cur = orignal + num;
			jalriNor.Cs.Singleton<GameContext>.Instance.SetKvPref<int>(contentId,cur);
			RewardStatusCheck();
			UpdateUI(index);
			// After the recheck, canReceive is false only when no slot up to today is unclaimed,
			// so the last claim closes the panel.
			if(rewardStatus[index] == RewardStaus.received && !canReceive)
			{
				ClosePage();
			}
			
			Flurry.TicketsOut("DailyReward",num);
			Flurry.DailyRecieve(index);
		}
	}
	
	private void UpdateUI(int index)
	{
		var btn = rewards.FindChild("Reward" + (index + 1));
		var btnBG = btn.GetComponent<UIButton>();
		var btnSprite = btn.GetComponent<UISprite>();
		var ticket = btn.FindChild("Ticket").GetComponent<UISprite>();
		var day = btn.FindChild("Day").GetComponent<UILabel>();
		var num = btn.FindChild("Num").GetComponent<UILabel>();
		var okSprite = btn.FindChild("Ok").GetComponent<UISprite>();
		num.text = "X" + daliyRewardInfo[index].reward_num;
		// unReceive leaves the UIButton's enabled state as it is, while the other two states
		// disable it so claimed or locked slots ignore taps.
		if(rewardStatus[index] == RewardStaus.unReceive)
		{
			Utils.SetGameEnabel(btn, true);
			okSprite.enabled = false;
		}
		else if(rewardStatus[index] == RewardStaus.received)
		{
			Utils.SetGameEnabel(btn, false);
			okSprite.enabled = true;
			btnBG.isEnabled = false;
		}
		else if(rewardStatus[index] == RewardStaus.cannotReceive)
		{
			Utils.SetGameEnabel(btn, false);
			okSprite.enabled = false;
			btnBG.isEnabled = false;
		}
	}
	
	public bool CanReceiveDaliyReward()
	{
		// Recomputes statuses from the saved bit field, so it can be queried without opening the
		// panel.
		RewardStatusCheck();
		return canReceive;
	}
	
}
