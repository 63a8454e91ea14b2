/*
 * Fills a scrolling grid with one MyManageSquadItem per hero in ZCV.m.heroData and routes clicks
 * on the items to whichever layer is on top. Initialize checks the top layer. For OLYMPIC it finds
 * the parent OlympicLayer and runs ReloadOlympic directly. For PASSIVE_LEVEL_UP or MYHERO it finds
 * that layer and calls Reload, which blocks overlapping reloads with isReloading and shows a
 * loading popup until ReloadFinal finishes. Both coroutines clear the old items, add one item per
 * frame, wire their buttons, make the first item the current one and pass its data to the layer,
 * then call GridRepositon, which sets isReady. clickedButton and squadItem hold the current item
 * between clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyHeroScroll : MonoBehaviour
{
    /// <summary>
    /// Items are kept in heroData order, so an item's position here equals its index field.
    /// </summary>
    List<MyManageSquadItem> itemList = new List<MyManageSquadItem>();
    UIGrid myGrid;
    UIScrollView uiScrollView;
    PassiveLevelUpLayer passiveLayer;
    OlympicLayer olympicLayer;
    MyHeroLayer myHeroLayer;
    HeroOlympicParser heroOlympicParser;
    int[] dummyCooltime;
    bool isReloading = false;
    /// <summary>
    /// False from Initialize until GridRepositon has laid out the grid, so callers can poll it to
    /// learn when the list is complete.
    /// </summary>
    public bool isReady = false;
    MyManageSquadItem squadItem;
    UIButton clickedButton;

    static readonly string STR_PREFAB_HERO = "prefab_menu/MyManageHeroItem";

    public void Initialize()
    {
        isReady = false;

        if (myGrid == null)
        {
            myGrid = GetComponentInChildren<UIGrid>();
        }
        if (uiScrollView == null)
        {
            uiScrollView = GetComponentInChildren<UIScrollView>();
        }
        
        // For any other top layer nothing is rebuilt, and isReady stays false.
        if (MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.OLYMPIC)
        {
            if (olympicLayer == null)
            {
                olympicLayer = transform.GetComponentInParent<OlympicLayer>();
            }

            if (heroOlympicParser == null)
            {
                heroOlympicParser = ZCV.m.xmlManager.GetHeroOlympicParser();
            }

            dummyCooltime = PlayerPrefsX.GetIntArray("DUMMY_COOLTIME", -1, 3);
            
            StartCoroutine(ReloadOlympic());
        }
        else if(MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.PASSIVE_LEVEL_UP)
        {
            if (passiveLayer == null)
            {
                passiveLayer = transform.GetComponentInParent<PassiveLevelUpLayer>();
            }
            Reload();
        }
        else if ( MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.MYHERO )
        {
            if (myHeroLayer == null)
            {
                myHeroLayer = MSing.m.layerController.GetTopLayer() as MyHeroLayer;
            }
            Reload();
        }
    }

    IEnumerator ReloadOlympic()
    {
        RemoveAll();

        GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_HERO, typeof(GameObject));

        for (int index = 0; index < ZCV.m.heroData.Count; index++)
        {
            // NGUITools.AddChild places the new item under the grid object, which GridRepositon
            // later lays out.
            MyManageSquadItem oneMySquadItem = NGUITools.AddChild(myGrid.gameObject, prefab).GetComponent<MyManageSquadItem>();
            oneMySquadItem.gameObject.SetActive(true);
                
            oneMySquadItem.index = index;
            oneMySquadItem.MakeUnit_Hero(ZCV.m.heroData.GetMySquadInfo(index), false);
            // Here only the first hero starts selected, whatever heroData holds.
            oneMySquadItem.SetSelect(index == 0);
            if (index == 0)
            {
                // The first item gets the pressed sprite and becomes clickedButton, which the
                // click handlers later swap with the clicked item.
                oneMySquadItem.uiButton.normalSprite = "UnitBase_Hero_Down";                                                                               
                oneMySquadItem.uiButton.GetComponent<UISprite>().spriteName = "UnitBase_Hero_Down";
                clickedButton = oneMySquadItem.uiButton;
            }
            else
            {
                oneMySquadItem.uiButton.normalSprite = "UnitBase_Hero_Nor";
                oneMySquadItem.uiButton.GetComponent<UISprite>().spriteName = "UnitBase_Hero_Nor";
            }
                
            // Every UIButton under the item gets the handler, not just the root. A sender may
            // therefore be a child object without its own MyManageSquadItem.
            UIButton[] btnList = oneMySquadItem.GetComponentsInChildren<UIButton>();
            if (btnList != null)
            {
                for (int btnIndex = 0; btnIndex < btnList.Length; btnIndex++)
                {
                    UIEventListener.Get(btnList[btnIndex].gameObject).
                        onClick += new UIEventListener.VoidDelegate(OnButtonClick_Item);
                }
            }

            oneMySquadItem.InvokeCooltime(0);
                
            itemList.Add(oneMySquadItem);                
            // Builds one item per frame, spreading the instantiation over several frames.
            yield return new WaitForEndOfFrame();                
        }

        // After the loop, the first item becomes the default olympic pick. With an empty heroData,
        // itemList[0] throws here.
        ZCV.m.heroOlympic_Unit = (eHEROPREFAB)itemList[0].mySquadInfo.squad.prefabIndex;
        ZCV.m.heroOlympic_Level = itemList[0].mySquadInfo.squad.level;
        ZCV.m.heroOlympic_Index = itemList[0].index;
        olympicLayer.SetHero(itemList[0].mySquadItemUnit[0], false);
        olympicLayer.lbl_Count.text = ZCV.m.heroData.Count.ToString();
        GridRepositon();
        // Closes loading with SetLoadingEnable rather than RemoveLoading; this path never calls
        // AddLoading.
        MSing.m.popupManager.SetLoadingEnable(false, -1);
    }


    /// <summary>
    /// Destroys each item's spawned unit and then the item itself at once, so none of the old items
    /// remain under the grid when new ones are added.
    /// </summary>
    void RemoveAll()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].DestroyUnitObject();
            DestroyImmediate(itemList[i].gameObject);
        }
        itemList.Clear();
    }


    
    IEnumerator ReloadFinal()
    {
        RemoveAll();
        GameObject prefab = (GameObject)Resources.Load(STR_PREFAB_HERO, typeof(GameObject));
        int i;        


        for (i = 0; i < ZCV.m.heroData.Count; i++)
        {
            MyManageSquadItem oneMySquadItem = NGUITools.AddChild(myGrid.gameObject, prefab).GetComponent<MyManageSquadItem>();

            oneMySquadItem.gameObject.SetActive(true);                
            oneMySquadItem.index = i;
            oneMySquadItem.MakeUnit_Hero(ZCV.m.heroData.GetMySquadInfo(i), false);
            // Unlike ReloadOlympic, this takes each item's selection state from heroData.
            oneMySquadItem.SetSelect( ZCV.m.heroData.GetSelect(i) );
            if ( i == 0 )
            {
                oneMySquadItem.uiButton.normalSprite = "UnitBase_Hero_Down";
                oneMySquadItem.uiButton.GetComponent<UISprite>().spriteName = "UnitBase_Hero_Down";
                clickedButton = oneMySquadItem.uiButton;
            }
            else            
            {
                oneMySquadItem.uiButton.normalSprite = "UnitBase_Hero_Nor";
                oneMySquadItem.uiButton.GetComponent<UISprite>().spriteName = "UnitBase_Hero_Nor";
            }
            
            UIButton[] btnList = oneMySquadItem.GetComponentsInChildren<UIButton>();
            if (btnList != null)
            {
                for (int btnIndex = 0; btnIndex < btnList.Length; btnIndex++)
                {
                    // Handlers depend on the top layer. PASSIVE_LEVEL_UP gets OnButtonClick_Item,
                    // MYHERO gets OnButtonClick_Item_Myhero, and any other layer leaves the
                    // buttons without a click handler.
                    if (MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.PASSIVE_LEVEL_UP)
                    {
                        UIEventListener.Get(btnList[btnIndex].gameObject).
                            onClick += new UIEventListener.VoidDelegate(OnButtonClick_Item);
                    }
                    else if( MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.MYHERO )
                    {
                        UIEventListener.Get(btnList[btnIndex].gameObject).
                            onClick += new UIEventListener.VoidDelegate(OnButtonClick_Item_Myhero);
                    }
                }
            }

            if ( MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.MYHERO )
            {
                // The MYHERO screen hides each item's selection marker.
                oneMySquadItem.isSelectedObject.SetActive(false);
            }

            itemList.Add(oneMySquadItem);
            yield return new WaitForEndOfFrame();
        }

        // The first item fills the layer's info panel. As in ReloadOlympic, an empty heroData
        // makes itemList[0] throw.
        if( MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.PASSIVE_LEVEL_UP )
        {
            passiveLayer.itemCount.text = itemList.Count.ToString();
            passiveLayer.SetInfo(itemList[0].mySquadInfo, true);
        }
        else if (MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.MYHERO)
        {
            myHeroLayer.SetInfo(itemList[0].mySquadInfo,itemList[0].index);
            myHeroLayer.SetHero(itemList[0].mySquadItemUnit[0]);
            // Main-hero icons are applied only on the MYHERO screen, after all items exist.
            SetMainHero();
        }

        GridRepositon();
        MSing.m.popupManager.RemoveLoading();
        // Cleared last, so Reload can start again only after the grid and loading state are
        // settled.
        isReloading = false;
    }


    public void Reload()
    {
        // A call made while a reload runs is dropped, not queued. AddLoading here is balanced by
        // RemoveLoading at the end of ReloadFinal.
        if (!isReloading)
        {
            isReloading = true;
            MSing.m.popupManager.AddLoading();
            StartCoroutine(ReloadFinal());
        }
    }    
    
	public void GridRepositon(  )
    {
        // Turning the scroll view's object off and on runs its components' disable and enable
        // handlers. The grid is then laid out and the view scrolled back to its start.
        uiScrollView.gameObject.SetActive(false);
        uiScrollView.gameObject.SetActive(true);    
        myGrid.Reposition();
        uiScrollView.ResetPosition();
        Debug.Log("UIGrid Reposition");
        isReady = true;
    }


    /// <summary>
    /// squadItem is a field, so a sender without MyManageSquadItem reuses the last clicked item.
    /// The null check covers the case where no item has been clicked yet.
    /// </summary>
    void OnButtonClick_Item_Myhero(GameObject senderObject)
    {
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
        
        if (senderObject.GetComponent<MyManageSquadItem>() != null)
        {
            squadItem = senderObject.GetComponent<MyManageSquadItem>();
        }

        if ( squadItem != null )
        {
            // Clicking the current item again skips the sprite swap but still refreshes the
            // layer's info and hero.
            if (clickedButton != squadItem.uiButton)
            {
                clickedButton.normalSprite = "UnitBase_Hero_Nor";                
                squadItem.uiButton.normalSprite = "UnitBase_Hero_Down";
                clickedButton = squadItem.uiButton;
            }
            myHeroLayer.SetInfo(squadItem.mySquadInfo, squadItem.index);
            myHeroLayer.SetHero(squadItem.mySquadItemUnit[0]);
        }

    }



    void OnButtonClick_Item(GameObject senderObject)
    {
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
        
        if (senderObject.GetComponent<MyManageSquadItem>() != null)
        {
            squadItem = senderObject.GetComponent<MyManageSquadItem>();
        }

        if (clickedButton != squadItem.uiButton)
        {
            // Only the normal sprites are swapped on a click; the UISprite itself is not set here
            // as it is in the reload loops.
            clickedButton.normalSprite = "UnitBase_Hero_Nor";
            squadItem.uiButton.normalSprite = "UnitBase_Hero_Down";
            clickedButton = squadItem.uiButton;
        }
        
        

        // For OLYMPIC, the chosen hero's prefab, level and index go into ZCV.m with the dummy flag
        // cleared. For PASSIVE_LEVEL_UP, only the info panel is updated.
        if (MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.OLYMPIC)
        {
            ZCV.m.heroOlympic_Unit = (eHEROPREFAB)squadItem.mySquadInfo.squad.prefabIndex;
            ZCV.m.heroOlympic_Level = squadItem.mySquadInfo.squad.level;
            ZCV.m.heroOlympic_Index = squadItem.index;
            ZCV.m.heroOlympic_Dummy = false;
            
            olympicLayer.SetHero( squadItem.mySquadItemUnit[0] , false );
        }
        else if (MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.PASSIVE_LEVEL_UP)
        {
            passiveLayer.SetInfo( squadItem.mySquadInfo , true );
        }
    }


    /// <summary>
    /// Works like OnButtonClick_Item for the OLYMPIC layer, except that the pick is marked as a
    /// dummy, both in ZCV.m and in the flag passed to SetHero.
    /// </summary>
    void OnButtonClick_Item_Dummy(GameObject senderObject)
    {
        UISoundSing.m.uiSoundManager.PlayEffectByType(UISOUND.BUTTON_CLICK);
        
        if (senderObject.GetComponent<MyManageSquadItem>() != null)
        {
            squadItem = senderObject.GetComponent<MyManageSquadItem>();
        }

        if (clickedButton != squadItem.uiButton)
        {
            clickedButton.normalSprite = "UnitBase_Hero_Nor";
            squadItem.uiButton.normalSprite = "UnitBase_Hero_Down";
            clickedButton = squadItem.uiButton;
        }
        
        

        if (MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.OLYMPIC)
        {
            ZCV.m.heroOlympic_Dummy = true;
            ZCV.m.heroOlympic_Unit = (eHEROPREFAB)squadItem.mySquadInfo.squad.prefabIndex;
            ZCV.m.heroOlympic_Level = squadItem.mySquadInfo.squad.level;
            ZCV.m.heroOlympic_Index = squadItem.index;
            olympicLayer.SetHero(squadItem.mySquadItemUnit[0] , true );
        }
    }


    /// <summary>
    /// A hero with heroMainSelected above 0 shows the selected marker in place of its class icon.
    /// Every other hero gets the large class icon indexed by its squadType.
    /// </summary>
    public void SetMainHero()
    {
        for (int i = 0; i < itemList.Count; i ++ )
        {
            if( itemList[i].mySquadInfo.squad.heroMainSelected > 0 )
            {
                itemList[i].classIcon.spriteName = "Hero_Selected";
            }else            
            {
                itemList[i].classIcon.spriteName = HerozoneController.STR_CLASSICON_BIG[(int)itemList[i].mySquadInfo.squad.squadType];
            }
        }
    }
}
