using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/**
 * 지휘관 영입을 위해 호출하는 레이어. 그 외 성장, 정보열람 등 지휘관 정보를 열람할 수 있는 항목들일 부착되어 동작
 */
public class SquadStoreLayer : ZLayer
{
	const int POPUP_SORTING_ORDER = 5;		// 영입 팝업 끄고 켤때 사용하는 정렬값

	public Popup_SquadStore_Confirm 	popup_SquadStore_Confirm;	// 영입 선택시 영입 확인하는 팝업
	public Popup_SquadStore_Finished 	popup_SquadStore_Finished;	// 영입 팝업 완전히 끝났을 때 닫을때까지 출력될 팝업

	public Popup_Skill_DESC				popup_Skill_Desc;		// 팝업 설명 출력
	
	private enum eSETLABEL : int
	{
		TITLE = 0,
		HP,
		STR,
		AP,		
		PRICE,
		MAX,
	}
	
	public eSQUADTYPE selectSquad;
	public UILabel itemCount;		// 현재 소유한 아이템 갯수 
	
	public Transform[] unitTransform;	// 0 : 앞, 1 : 뒤1, 2 : 뒤2, 3 : 뒤3	
	public UILabel[] unitStatusLabel;	// 0 : 이름, 1 : 체력, 2 : 공격력, 3 : 방어력, 4 : 가격
	public UISprite activeSkillSprite;	// 현재 선택된 스킬 
	public UISprite passiveSkillSprite;	// 현재 선택된 스킬
	public UISprite unitClassIcon;
	
	public GameObject unitObjects;					// 유닛 프리팹 캐싱 : 해당 프리팹에서 유닛 객체들을 가져옴
	private GameObject[] unitCloneObject;			// 생성 유닛객체들 보관
	
	private Animator[] tempAnimator;				// 유닛의 애니메이션을 켜고 끄기 위한 변수
	
	private SquadInfo selectedSquadInfo;
	
	public void SetSquadUnit( eSQUADTYPE squadType, GameObject cloneObject )
	{
		// 만약 팝업 토글을 했다면 텅섹션 팝업 상태를 닫음
		popup_Skill_Desc.gameObject.SetActive( false );
		
		selectSquad = squadType;
		
		// 기존 유닛 삭제. 유닛을 변경했을 때 필요		
		if( unitCloneObject != null )
		{
			for( int i = 0; i < unitCloneObject.Length; ++i )
			{
				DestroyImmediate( unitCloneObject[i] );
			}
		}
		unitCloneObject = new GameObject[unitTransform.Length];		// 유닛 갯수만큼 할당
		
		Vector3 localScale = cloneObject.transform.localScale;
		
		// The loop always fills five slots, so unitTransform needs at least five entries.
		for( int i = 0; i < 5; ++i )	// 0~4개. 인게임 유닛과 동일
		{
			// 유닛 생성
			GameObject localObject = Instantiate( cloneObject ) as GameObject;
			
			SpriteRenderer[] renders = localObject.GetComponentsInChildren<SpriteRenderer>(true);
			
			// 복제된 스프라이트 랜더러 전체 조사
			for( int j = 0; j < renders.Length; ++j )
			{
				if( renders[j].GetComponent<SpriteRenderer>() != null )
				{
					SpriteRenderer target = renders[j];
					// Every unit sorts above the popup order and above the units before it: i = 0
					// gets 6 and i = 4 gets 10.
					target.sortingOrder = POPUP_SORTING_ORDER + 1 + i;
				}
			}
			
			localObject.transform.parent = unitTransform[i];
			localObject.transform.localPosition = Vector2.zero;
			// Setting transform.parent keeps the world scale, so the source's local scale is
			// restored afterwards.
			localObject.transform.localScale = localScale;
			
			unitCloneObject[i] = localObject;
		}
		
		// 유닛 애니메이션을 재생하기 위한 변수
		tempAnimator = unitObjects.GetComponentsInChildren<Animator>();
		
		StartCoroutine( UnitAnimGap() );		// 유닛의 애니메이션을 일치하지 않게 함.
		
		SquadParser xmlData = ZCV.m.xmlManager.GetSquadParser( squadType );
		
		selectedSquadInfo = ZCV.m.xmlManager.GetSquadParser( squadType ).GetSquadInfo( 1 );
		
		unitStatusLabel[0].text = Localization.Get( selectedSquadInfo.squad.ToString() );
		unitStatusLabel[1].text = selectedSquadInfo.hp.ToString();
		unitStatusLabel[2].text = selectedSquadInfo.damage.ToString();
		unitStatusLabel[3].text = selectedSquadInfo.ap.ToString();
		
		// 영입 가격에 따른 출력
		if( ZCV.m.xmlManager.GetSquadParser( squadType ).GetPrice().isGold )
			unitStatusLabel[4].text = ZCV.m.xmlManager.GetSquadParser( squadType ).GetPrice().price.ToString();
		
		// Only the first active skill is shown. The skill index, the passive and the squad type
		// must all be within the icon arrays.
		activeSkillSprite.spriteName = ActiveSkill_Button_Controller.STR_ACTIVE_ICON[selectedSquadInfo.activeList[0].skillIndex];
		passiveSkillSprite.spriteName = ActiveSkill_Button_Controller.STR_PASSIVE_ICON[(int)selectedSquadInfo.passive];
		unitClassIcon.spriteName = ActiveSkill_Button_Controller.STR_CLASSICON[(int)squadType];
	}
	
	/**
	 * 유닛의 애니메이션을 일치하지 않게 함. 0 ~ 0.3초 간격을 둠. 팝업 인터페이스 효과를 줌.
	 */
	IEnumerator UnitAnimGap()
	{
		// Each animator is frozen only when its turn comes, and the waits add up: with five
		// animators, the last one resumes after up to 1.5 s.
		for( int i = 0; i < tempAnimator.Length; ++i )
		{
			tempAnimator[i].speed = 0f;
			
			yield return new WaitForSeconds( Random.Range( 0f, 0.3f ) );
			
			tempAnimator[i].speed = 1f;
		}
		yield break;
	}
	
	public override void Start()
	{
		base.Start();	
	}
	
	public override void Initialize ()
	{
		base.Initialize ();

		// 현재 챕터정보 출력 레이블의 기존 HUD 레이어를 끄고 자신을 추가. 필요한 MANAGE_SQUAD_LIST 레이어만 활성.
		_layerController.RemoveCoLayer( eLAYER.HUD );
		// The back button removes this co-layer again.
		_layerController.AddCoLayer( eLAYER.MANAGE_SQUAD_LIST );
		
		// MSing시 그냥 배치되어 있는 popup_SquadStore_Confirm 객체를 찾을 수 없어 재할당. 
		MSing.m.squadStoreLayer = this;
		
		popup_SquadStore_Confirm.gameObject.SetActive( false );
		popup_SquadStore_Finished.gameObject.SetActive( false );
		popup_Skill_Desc.gameObject.SetActive( false );
	}
	
	/**
	 * 버튼을 눌렸을 때 ZLayer 클래스 내 FindButtonClick으로 인해 ZLayer 클래스 내 OnButtonClick에서 호출되는 함수
	 */
	public override void OnButtonClick (GameObject senderObject)
	{
		// The click sound plays for every button here, whatever the scene.
		UISoundSing.m.uiSoundManager.PlayEffectByType( UISOUND.BUTTON_CLICK );
		base.OnButtonClick (senderObject);
		
		popup_Skill_Desc.gameObject.SetActive( false );
		
		if( senderObject.name == "Button_buy" )
		{
			// 스쿼드가 최대치이면 팝업을 띄움
			if( ZCV.m.squadData.Count >= ZCV.m.xmlManager.GetPlayInfoParser().GetMaxSquadCount()  )
			{
				MSing.m.popupManager.AddPopupOK( Localization.Get( "SQUAD_MAX_COUNT" ), null );
				return;
			}
			
			// 선택된 유닛을 영입하겠는가? 팝업으로 가서 최종확인함. 이후 구매 요청하면 팝업은 닫힘
			popup_SquadStore_Confirm.SetUnit( selectSquad );
		}
		else if( senderObject.name == "Button_back" )
		{
			// 지휘관 목록의 HUD 레이어를 다시 재활성.
			_layerController.RemoveCoLayer( eLAYER.MANAGE_SQUAD_LIST );
		}
		else if( senderObject.name == "Button_skillInfo_passive" )
		{		
			if( popup_Skill_Desc.gameObject.activeSelf ) popup_Skill_Desc.gameObject.SetActive( false );
			else
			{
				// 갱신 루틴
				StringBuilder sb = new StringBuilder();
				sb.Length = 0;
				// NGUI colour tags make the skill name red, and [-] restores the previous colour
				// before the description line.
				sb.Append( "[FF0000]" );
				sb.Append( Localization.Get( DataInfo.GetPassiveSkillStr( selectedSquadInfo.passive ) ) );
				sb.Append( "[-]\n" );
				sb.Append( DataInfo.GetPassiveSkillDescStr( selectedSquadInfo.passive, selectedSquadInfo.passiveLevel ) );
							
				popup_Skill_Desc.SetDescLabel( sb.ToString() );
			}
		}
		else if( senderObject.name == "Button_skillInfo_active" )
		{
			if( popup_Skill_Desc.gameObject.activeSelf )
					popup_Skill_Desc.gameObject.SetActive( false );
			else
			{
				// 갱신 루틴
				string activeStr = DataInfo.GetActiveSkillStr( (eACTIVESKILL)selectedSquadInfo.activeList[0].skillIndex );
				StringBuilder sb = new StringBuilder();
				sb.Length = 0;
				sb.Append( "[FF0000]" );
				sb.Append( Localization.Get( activeStr ) );
				sb.Append( "[-]\n" );
				sb.Append( Localization.Get( ZUtil.GetDescKey( activeStr ) ) );
				
				popup_Skill_Desc.SetDescLabel( sb.ToString() );
			}
		}
		
	}
}
