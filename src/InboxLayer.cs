/// <summary>
/// Shows the inbox screen in place of the HUD, displays the item count against a fixed cap of 100,
/// and handles hero encounters. A hero encounter opens a popup and adds the hero to the player's
/// hero data right away. The popup's Yes button only hides it again.
/// </summary>
public class InboxLayer : ZLayer
{
    public InboxListController inboxListController;
	public UILabel lbl_totalCount;

	public Popup_HeroEncounter popup_HeroEncounter;
	private eHEROPREFAB heroEncounter;
	
	private readonly int MAX_ITEM_COUNT = 100;

    public override void Initialize()
    {
		base.Initialize();

        _layerController.inboxLayer = this;
        gameObject.SetActive(true);
        // The HUD co-layer is deactivated while the inbox is open.
        _layerController.RemoveCoLayer(eLAYER.HUD);

        this.inboxListController.SetList(false);

		popup_HeroEncounter.gameObject.SetActive(false);
    }

	public void SetTotalCount(int count)
	{
		// The bracketed hex values are NGUI color tags. For example, a count of 7 displays as an
		// orange "7" followed by " / 100" in brown.
		lbl_totalCount.text = "[ffaa00]" + count.ToString() + "[98652f] / " + MAX_ITEM_COUNT.ToString();
	}

	/// <summary>
	/// Adds the hero as soon as the popup is initialized, without waiting for the Yes button.
	/// </summary>
	public void HeroEncounter(eHEROPREFAB heroPrefab)
	{
		heroEncounter = heroPrefab;
		popup_HeroEncounter.Initialize( heroEncounter );

		eSQUADTYPE		type_net;
		eHEROSTAR		star_net;
		type_net = PrefabInfo.GetSquadType(heroEncounter);
		star_net = PrefabInfo.GetStar(heroEncounter);
		
		SquadInfo squadInfo_net = new SquadInfo();
		// The freshly built SquadInfo is replaced by the parser's purchase template for this squad
		// type and star. Only prefabIndex is then set from the encountered prefab.
		squadInfo_net = ZCV.m.xmlManager.GetHeroParser(type_net, star_net).GetBuySquadInfo();
		squadInfo_net.prefabIndex = (int)heroEncounter;
		ZCV.m.heroData.AddHero(squadInfo_net, true);
	}

	public override void OnButtonClick( UnityEngine.GameObject senderObject )
	{
		base.OnButtonClick(senderObject);
		
		if (senderObject.name == "Button_Yes")
		{
			popup_HeroEncounter.gameObject.SetActive(false);
		}
	}

}
