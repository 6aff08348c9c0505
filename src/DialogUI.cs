/*
 * Popup offering one prop for tickets, either one unit at full price or ten units at 80 percent.
 * Init fills the labels from the prop's info and binds the buttons. BuyCallback takes the tickets
 * and grants the props, or opens the shop when there are too few tickets.
 */
using UnityEngine;


public class DialogUI : TUSingleton<DialogUI> 
{
	public UIButton leftBtn;
	public UIButton rightBtn;
	public UISprite leftIocn;
	public UISprite rightIocn;
	public UILabel leftPorpPrice;
	public UILabel rightPorpPrice;
	public UIButton closeBtn;
	public UILabel nameLabel;
	public UILabel desLabel;
	
	private string content;
	private PropInfo info;
	
	public override void Awake ()
	{
		base.Awake();
	}
	
	// Use this for initialization
	void Start () 
	{
		TUSingleton<ResourcesManager>.singleton.Load<GameObject>("UI/ShopUI");
	}
	
	public void Init(PropType type)
	{
		info = GameBaseData.singleton.GetPropNum(type);
		Debug.Log("info introduce = " + info.introduce);
		nameLabel.text = info.name;
		desLabel.text = info.introduce;
		leftIocn.spriteName = info.iconName;
		rightIocn.spriteName = info.iconName;
		leftPorpPrice.text = string.Format("{0:X0.}", info.unit_price);
		// Ten units at 0.8 of the unit price, so a unit price of 50 shows 400.
		rightPorpPrice.text = string.Format("{0:X0.}", info.unit_price * 0.8f * 10);
		EventDelegate.Set(leftBtn.onClick,()=>{
			BuyCallback(type, 1, 1f);
		});
		EventDelegate.Set(rightBtn.onClick,()=>{
			BuyCallback(type, 10, 0.8f);
		});
		EventDelegate.Set(closeBtn.onClick,()=>{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_button);
			PoolManager.singleton.DestroyEx(this.gameObjectCached);
			Utils.SetTimeScale(1);
		});
	}
	
	private void BuyCallback(PropType type, int num, float saleOn)
	{
		string contentId = Flurry.propStr[GameBaseData.singleton.curGame][type];
		// Rounded up, so a fractional discounted price is never undercharged; for example 10 × 50
		// × 0.8 gives 400.
		int cost = Mathf.CeilToInt(num * info.unit_price * saleOn);
		if(jalriNor.Cs.Singleton<GameContext>.Instance.tickets < cost)
		{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_window);
			Flurry.TicketsPurchasedFrom(contentId);
			TUSingleton<ShopUI>.singleton.Open();
		}
		else
		{
			UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_use_tickets);
			jalriNor.Cs.Singleton<GameContext>.Instance.tickets -= cost;
			// num is added to the owned count, and only after the tickets have been taken.
			GameBaseData.singleton.SetPropNum(type, num);
			this.gameObject.SetActiveRecursively(false);
			Utils.SetTimeScale(1);
			
			Flurry.TicketsConsume(contentId,cost);
			Flurry.BuyProp(false,type,num);
		}
	}
}
