/*
 * Shows one ship entry on the map. SetStatus turns a single ChooseStatus into settings for three
 * separate display groups: the ship artwork, the fish-yield badge and the purchase control. Each
 * group is a property whose setter hides the child it showed last time and shows the child for the
 * new value. InitData writes the price and reward numbers into those children. Start fills every
 * per-day label from localized text, and ClickAnimation pulses the ships transform.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Holoville.HOTween;
public enum ChooseStatus
{
	gou,
	canBuy,
	canNotBuy,
	lackOfLevel,
	freeBuy
}
public enum ShipStatus
{
	lockShip,
	blackandwhite,
	colour
}
public enum FishyieldColor
{
	buying,
	bought
}
public class UIShipElement: MonoBehaviour {
	[SerializeField]
	private Transform ships;
	[SerializeField]
	private Transform[] shipsElement;
	[SerializeField]
	private Transform fishing;
	[SerializeField]
	private Transform[] fishingElement;
	[SerializeField]
	private Transform choose;
	[SerializeField]
	private Transform[] chooseElement;
	[SerializeField]
	private Transform[] days;

	private ShipStatus mShipStatus;
	/// <summary>
	/// The setter hides the element shown by the previous assignment, then shows shipsElement[0]
	/// for blackandwhite or [1] for colour. lockShip goes to default, so no ship element stays
	/// visible and shipsLastIndex keeps its old value.
	/// </summary>
	protected ShipStatus ShipStatus
	{
		set
		{
			if(shipsLastIndex != -1){
				shipsElement[shipsLastIndex].gameObject.SetActive(false);
			}
			mShipStatus = value;
			switch(mShipStatus){
			case ShipStatus.blackandwhite:
				shipsElement[0].gameObject.SetActive(true);
				shipsLastIndex = 0;
				break;
			case ShipStatus.colour:
				shipsElement[1].gameObject.SetActive(true);
				shipsLastIndex = 1;
				break;
			default:
				break;
			}
		}
		get
		{
			return mShipStatus;
		}
	}
	private FishyieldColor mfishyieldColor;
	/// <summary>
	/// Same pattern as ShipStatus: fishingElement[0] is shown for buying and [1] for bought, so the
	/// array needs at least two entries.
	/// </summary>
	protected FishyieldColor FishyieldColor
	{
		set
		{
			if(fishingLastIndex != -1){
				fishingElement[fishingLastIndex].gameObject.SetActive(false);
			}
			mfishyieldColor = value;
			switch(mfishyieldColor){
			case FishyieldColor.buying:
				fishingElement[0].gameObject.SetActive(true);
				fishingLastIndex = 0;
				break;
			case FishyieldColor.bought:
				fishingElement[1].gameObject.SetActive(true);
				fishingLastIndex = 1;
				break;
			default:
				break;
			}
		}
		get
		{
			return mfishyieldColor;
		}
	}
	private ChooseStatus mChoose;
	/// <summary>
	/// chooseElement indices follow the enum order (gou 0 through freeBuy 4), so the array needs at
	/// least five entries.
	/// </summary>
	protected ChooseStatus Choose
	{
		set
		{
			if(chooseLastIndex != -1){
				chooseElement[chooseLastIndex].gameObject.SetActive(false);
			}
			mChoose = value;
			switch(mChoose){
			case ChooseStatus.gou:
				chooseElement[0].gameObject.SetActive(true);
				chooseLastIndex = 0;
				break;
			case ChooseStatus.canBuy:
				chooseElement[1].gameObject.SetActive(true);
				chooseLastIndex = 1;
				break;
			case ChooseStatus.canNotBuy:
				chooseElement[2].gameObject.SetActive(true);
				chooseLastIndex = 2;
				break;
			case ChooseStatus.lackOfLevel:
				chooseElement[3].gameObject.SetActive(true);
				chooseLastIndex = 3;
				break;
			case ChooseStatus.freeBuy:
				chooseElement[4].gameObject.SetActive(true);
				chooseLastIndex = 4;
				break;
			default:
				break;
			}
		}
		get
		{
			return mChoose;
		}
	}
	/// <summary>
	/// -1 means no child has been shown yet. Otherwise each value is the index of the active child
	/// in its array, which the setters hide before showing another.
	/// </summary>
	int shipsLastIndex = -1;
	int fishingLastIndex = -1;
	int chooseLastIndex = -1;
	void Start()
	{
		string dailyMoneyForm = Language.GetText("Map.DailyMoneyForm");
		// Keeps the slash and everything after it, so a form like "x/day" gives "/day". The
		// localized text must contain '/', or IndexOf returns -1 and Substring throws.
		string perDay = dailyMoneyForm.Substring(dailyMoneyForm.IndexOf('/'));
		for(int i = days.Length - 1; i >= 0; i--){
			days[i].GetComponent<Text>().text = perDay;
		}
	}
	void OnDestroy()
	{
		ships = null;
		shipsElement = null;
		fishing = null;
		fishingElement = null;
		choose = null;
		chooseElement = null;
		days = null;
	}
	void Update()
	{
	}
	private void SetMoney(int money)
	{
		// Only indices 1 to 3 (canBuy, canNotBuy, lackOfLevel) show the price. gou at 0 and
		// freeBuy at 4 keep their own text.
		for(int i = 1; i < 4; i ++){
			chooseElement[i].GetComponent<Text>().text = Utils.FormatNum(money);
		}
	}
	private void SetReward(int reward)
	{
		// Both badges, buying and bought, keep the reward Text on their first child, so the number
		// is correct whichever one is shown.
		for(int i = 0; i < 2; i ++){
			fishingElement[i].GetChild(0).GetComponent<Text>().text = Utils.FormatNum(reward);	
		}
	}
	public void InitData(ShipInfo shipInfo)
	{
		SetMoney(shipInfo.Money);
		SetReward(shipInfo.Reward);
	}
	/// <summary>
	/// Only lackOfLevel shows the black-and-white ship, and only gou shows the bought badge. Any
	/// other value reaches default and changes nothing.
	/// </summary>
	public void SetStatus(ChooseStatus choose)
	{
		switch(choose){
		case ChooseStatus.gou:
			ShipStatus = ShipStatus.colour;
			FishyieldColor = FishyieldColor.bought;
			Choose = ChooseStatus.gou;
			break;
		case ChooseStatus.canBuy:
			ShipStatus = ShipStatus.colour;
			FishyieldColor = FishyieldColor.buying;
			Choose = ChooseStatus.canBuy;
			break;
		case ChooseStatus.canNotBuy:
			ShipStatus = ShipStatus.colour;
			FishyieldColor = FishyieldColor.buying;
			Choose = ChooseStatus.canNotBuy;
			break;
		case ChooseStatus.lackOfLevel:
			ShipStatus = ShipStatus.blackandwhite;
			FishyieldColor = FishyieldColor.buying;
			Choose = ChooseStatus.lackOfLevel;
			break;
		case ChooseStatus.freeBuy:
			ShipStatus = ShipStatus.colour;
			FishyieldColor = FishyieldColor.buying;
			Choose = ChooseStatus.freeBuy;
			break;
		default:
			break;
		}
	}
	public IEnumerator ClickAnimation()
	{
		// Scales up to 1.2 over 0.2 s, waits the same 0.2 s so the first tween ends, then scales
		// back to 1, for 0.4 s in total.
		HOTween.To(ships, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).OnComplete(()=>{}));
		yield return new WaitForSeconds(0.2f);
		HOTween.To(ships, 0.2f, new TweenParms().Prop("localScale", Vector3.one).OnComplete(()=>{}));
		yield return new WaitForSeconds(0.2f);
	}
}
