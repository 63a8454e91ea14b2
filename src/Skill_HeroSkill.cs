/*
 * Manages the hero's skill buttons. Start collects every child UIButton and routes its clicks to
 * OnButtonClick. OnButtonClick fires the hero squad's active skill, chosen by the clicked object's
 * name, while the squad is alive. SetEnable toggles the buttons and tints the skill sprites white
 * or gray.
 */
using UnityEngine;


public class Skill_HeroSkill : MonoBehaviour
{
    public UISprite[] spriteSkills = null;
    public UIButton[] btnList= null;
    public Squad heroSquad = null;



    /**
     * 스킬 버튼 활성 상태 세팅.
     * @param enable 스킬 가능 상태값.
     */
    public void SetEnable(bool enable)
    {
        // Loops over spriteSkills, so buttons past that count are left alone, and the guard skips
        // missing buttons.
        for (int i = 0; i < spriteSkills.Length; i++)
        {
            if(btnList != null && i < btnList.Length && btnList[i] != null)
                btnList[i].isEnabled = enable;

            if (enable)
            {
                spriteSkills[i].color = Color.white;
            }
            else
            {
                spriteSkills[i].color = Color.gray;
            }
        }
    }

    void Start()
    {
        // Replaces any list assigned in the inspector with every UIButton found under this object.
        btnList = GetComponentsInChildren<UIButton>();

        if (btnList != null)
        {
            for (int i = 0; i < btnList.Length; i++)
            {
                UIEventListener.Get(btnList[i].gameObject).onClick += OnButtonClick;
                btnList[i].isEnabled = true;
            }
        }
    }

    public void OnButtonClick(GameObject senderObject)
    {
        Debug.LogWarning("OnButtonClick: " + senderObject.name);
        if (heroSquad.IsAlive())
        {
            // Needs an exact name match; any other name does nothing.
            if (senderObject.name.CompareTo("Hero_Skill_01_Sprite") == 0)
            {
                heroSquad.ActiveSkill((int)eACTIVESKILL.HERO_BASE_SKILL, false);
            }
            else if (senderObject.name.CompareTo("Hero_Skill_02_Sprite") == 0)
            {
                heroSquad.ActiveSkill((int)eACTIVESKILL.HERO_SKILL02, false);
            }
        }
    }

}
