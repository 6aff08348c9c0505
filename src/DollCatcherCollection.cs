/*
 * Counts toys that fall into the catcher's trigger. Each toy is recorded once, added to the
 * lifetime totals in GameContext, paid 30 tickets if it carries a bonus, returned to the pool and
 * tallied into the main game's curDolls list before the game result is checked.
 */
using UnityEngine;
using jalriNor.Cs;

/// <summary>
/// 娃娃的接收装载
/// </summary>
public class DollCatcherCollection : BaseBehaviour 
{
	private DollCatcherGameMain tmGameMain;
	
    private void Start()
    {
        // The main game is found by the object name GameMain; it owns curDolls and
        // CheckGameResult.
        GameObject go = GameObject.Find("GameMain");
        tmGameMain = go.GetComponent<DollCatcherGameMain>();
    }

    /// <summary>
    /// 用于碰撞检测娃娃与接收口的触碰
    /// </summary>
    /// <param name="other"></param>
    public void OnTriggerEnter(Collider other)
    {
		// The sound plays for any collider entering, before the toy checks.
		SoundController.singleton.Play(SoundType.fx_Doll_getdoll);
        DollCatcherToyAtrribute toysClass = other.GetComponent<DollCatcherToyAtrribute>();
        // A collider on a child of the toy finds the attribute on its parent.
        if (!toysClass)
        {
            toysClass = other.transform.parent.GetComponent<DollCatcherToyAtrribute>();
        }
        // isChecked stops a toy being counted twice when more than one of its colliders enters.
        if (toysClass && !toysClass.isChecked)
        {
            toysClass.isChecked = true;
            if (toysClass.type == ToyType.bear)
            {
                GameContext.Instance.tm_addup_bear++;
            }
            else if (toysClass.type == ToyType.cat)
            {
                GameContext.Instance.tm_addup_cat++;
            }
            else if (toysClass.type == ToyType.pig)
            {
                GameContext.Instance.tm_addup_pig++;
            }
            else if (toysClass.type == ToyType.bird)
            {
                GameContext.Instance.tm_addup_bird++;
            }
            else if (toysClass.type == ToyType.hat)
            {
                GameContext.Instance.tm_addup_hat++;
            }
            else if (toysClass.type == ToyType.hammer)
            {
                GameContext.Instance.tm_addup_hammer++;
            }
            else if (toysClass.type == ToyType.suger01)
            {
                GameContext.Instance.tm_addup_suger01++;
            }
            else if (toysClass.type == ToyType.suger02)
            {
                GameContext.Instance.tm_addup_suger02++;
            }

            // A toy with children under its Delete node pays 30 tickets; those children are
            // destroyed before the toy goes back to the pool.
            Transform deleteNode = toysClass.transform.FindChild("Delete");
            if (deleteNode.childCount > 0)
            {
                int tickets = 30;
                GameContext.Instance.tickets += tickets;
                Flurry.TicketsOut ("DollCatcher", tickets);
                GameDollCatcherUI.singleton.ShowTicket(tickets);
            }
            GameDollCatcherUI.singleton.ShowGetDoll();
            GameEffectManager.singleton.PlayWorldEffect(EffectType.flash_heavy, other.transform.position);
            Utils.DestroyChild(deleteNode);
            PoolManager.singleton.DestroyEx(toysClass.gameObject);

            // An entry of the same type is raised by one, otherwise a new entry starts at 1, so
            // CheckGameResult sees the updated list.
            bool isExist = false;
            for (int i = 0; i < tmGameMain.curDolls.Count; i++)
            {
                DollCfgInfo doll = tmGameMain.curDolls[i];
                if (doll.type == toysClass.type)
                {
                    doll.count++;
                    isExist = true;
					GameDollCatcherUI.singleton.TargetDoll(doll.GetToysIconName());
                    break;
                }
            }
            if (!isExist)
            {
                DollCfgInfo info = new DollCfgInfo();
                info.type = toysClass.type;
                info.count = 1;
                tmGameMain.curDolls.Add(info);
				GameDollCatcherUI.singleton.TargetDoll(info.GetToysIconName());
            }
            tmGameMain.CheckGameResult();
            GameDollCatcherUI.singleton.FreshIcon();
        }
    }
}
