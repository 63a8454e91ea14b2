/*
 * Turns a clicked reward card over and shows on it what the battle yielded. CardClick plays the
 * card's flip clip once and schedules CardFlipAnimEnd for when the clip ends. CardFlipAnimEnd
 * reads the game manager's capture state and does one of two things: it spawns the captured boss
 * or a five-unit enemy squad under rewardItemPosition, or it shows the gold reward. It then moves
 * the light effect onto the card. flipCardAnim and cardItemLabel are set only in CardClick, and
 * ResetFlip restores the card face, label, light and gold for the next showing.
 */
using UnityEngine;
using System.Collections;
using System.Text;
public class Popup_battleResult_End : MonoBehaviour {
	public GameObject lightEffect =null;
	public GameObject spriteChoose =null;
	public Transform rewardItemPosition =null;	
	public GameObject reward_Gold=null;
	public CardAnim cardAnim=null;
	Animation flipCardAnim=null;
	UILabel cardItemLabel=null;
	GameObject tempCardObject =null;
	GameObject reward_Squad =null;

	public void CardFlipSet(GameObject cardObject)
	{
		tempCardObject = cardObject;
		cardObject.GetComponent<UIButton>().normalSprite = "Card_Get";
	}
	public void ResetFlip()
	{
		if(lightEffect != null) {
			lightEffect.SetActive(false);
		}
		if(cardItemLabel != null) {
			cardItemLabel.text = string.Empty;
		}
		if(flipCardAnim != null) {
			flipCardAnim.Stop();
			flipCardAnim.GetComponent<UIButton>().normalSprite ="Card_Back";
			flipCardAnim.gameObject.transform.localScale = Vector3.one;
		}
		reward_Gold.SetActive(false);
	}
	/// <summary>
	/// Waits until the end of the frame, then puts each child sprite of the spawned boss on the
	/// 2DGUI layer and sorts it by depth as 150 - z*100, truncated, so z = 0.3 gives 120 and deeper
	/// sprites draw behind. For the spider boss, each renderer under a head_0 sprite is set one
	/// below it, so the head draws over its own parts. Last, it parents the boss under
	/// rewardItemPosition at local (0, 20, 0), scaled by 100.
	/// </summary>
	IEnumerator BossSpriteSort(bool isSpiderBoss)
	{
		yield return new WaitForEndOfFrame();
		SpriteRenderer[] sprite =null;
		sprite = reward_Squad.GetComponentsInChildren<SpriteRenderer>();
		for(int i=0;i<sprite.Length;i++)
		{
			sprite[i].gameObject.layer = LayerMask.NameToLayer("2DGUI");
			sprite[i].sortingLayerName = "Default";
			sprite[i].sortingOrder =150- (int)(sprite[i].transform.position.z*100);
		}
		if(isSpiderBoss)
		{
			for(int i=0;i<sprite.Length;i++)
			{
				if(sprite[i].name =="head_0")
				{
					SpriteRenderer[] headSprite =null;
					headSprite = sprite[i].gameObject.GetComponentsInChildren<SpriteRenderer>();
					for(int j=0;j<headSprite.Length;j++)
					{
						if(sprite[i] != headSprite[j]){
							headSprite[j].sortingOrder = sprite[i].sortingOrder-1;
						}
					}
				}
			}
		}

		reward_Squad.transform.parent = rewardItemPosition.transform;
		reward_Squad.transform.localPosition = new Vector3(0, 20, 0);
		reward_Squad.transform.localScale = Vector2.one*100f;
		
	}
	public void CardFlipAnimEnd()
	{
		// The reward model is placed where the flipped card is.
		rewardItemPosition.position = flipCardAnim.transform.position;
		PrisonerInfo info = GS.m.gameManager.capturedPrisonInfo;		
		if(GS.m.gameManager.isCapturedSquad)
		{
			StringBuilder sb = new StringBuilder();
			sb.Length =0;
			// A boss is one prefab named Boss plus the enemy type; other enemies load Enemy plus
			// the type, with a Hell_ prefix in the HELLKEEPER world.
			if(DataInfo.IsHeroBoss(info.squad.unitType))
			{
				sb.Append("prefab_unit/Boss");
				sb.Append(info.enemyType);
				GameObject t = Resources.Load(sb.ToString()) as GameObject;
				reward_Squad = Instantiate(t,Vector3.zero, Quaternion.identity) as GameObject;
				reward_Squad.gameObject.name = "reward_Hero";
				Animator[] anims = reward_Squad.GetComponentsInChildren<Animator>();
				
				for(int i=0;i<anims.Length;i++)
				{
					if(anims[i].gameObject.activeInHierarchy)
						anims[i].Play("attack");
				}
				// The boss is sorted and reparented inside the coroutine, after the frame ends,
				// not here.
				StartCoroutine(BossSpriteSort(info.enemyType == eENEMY.Arachanai));
			}
			else
			{
				sb.Append("prefab_unit/");
				if(info.worldType == eWORLD.HELLKEEPER){
					sb.Append("Hell_");
				}
				sb.Append("Enemy");
				sb.Append(info.enemyType);
				GameObject t = Resources.Load(sb.ToString()) as GameObject;
				GameObject rewardSquad = new GameObject();
				rewardSquad.gameObject.name ="reward_Squad";
				// Five copies of the unit are laid out by Unit.GetInitPosition for slots 0 to 4.
				for(int i=0;i<5;i++){
					GameObject unitObj = NGUITools.AddChild(rewardSquad, t);
					unitObj.transform.localPosition = Unit.GetInitPosition(i,Vector3.zero);
				}
				SpriteRenderer[] sprite = rewardSquad.GetComponentsInChildren<SpriteRenderer>();
				for(int j=0;j<sprite.Length;j++){
					// The new container sits at the world origin, so this reads each copy's local
					// y: y = 2 gives order 30, so lower units draw in front. This runs before the
					// squad is moved under rewardItemPosition and scaled.
					sprite[j].sortingOrder = (int)(sprite[j].transform.position.y*-10)+50;
					sprite[j].gameObject.layer = LayerMask.NameToLayer("2DGUI");
					sprite[j].sortingLayerName = "Default";
				}
				
				
				Animator[] anims = rewardSquad.GetComponentsInChildren<Animator>();
				
				for(int i=0;i<anims.Length;i++)
				{
					if(anims[i].gameObject.activeInHierarchy)
						anims[i].Play("attack");
				}
				rewardSquad.transform.parent = rewardItemPosition.transform;
				rewardSquad.transform.localPosition = new Vector3(0, 20, 0);
				rewardSquad.transform.localScale = Vector2.one*100f;
			}
			cardItemLabel.text = Localization.Get(info.enemyType.ToString());
		}
		else
		{
			reward_Gold.SetActive(true);
			cardItemLabel.text= GS.m.gameManager.rewardGold + " Gold";
		}		
		lightEffect.SetActive(true);
		lightEffect.transform.parent = flipCardAnim.transform;
		lightEffect.transform.localPosition = Vector3.zero;		
		
	}
	public void CardClick(GameObject senderObject)
	{
		Debug.Log(senderObject.name);							
		flipCardAnim = senderObject.GetComponent<CardFlipAnim>().inCardAnim;
		cardItemLabel = senderObject.GetComponentInChildren<UILabel>();
		flipCardAnim.clip=	flipCardAnim.GetClip("Card_Flip");
		flipCardAnim.wrapMode = WrapMode.Once;
		flipCardAnim.Play();	
		// CardFlipAnimEnd runs once the flip clip's length has passed.
		Invoke("CardFlipAnimEnd",flipCardAnim.clip.length);
	}

}
