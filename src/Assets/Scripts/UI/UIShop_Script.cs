using UnityEngine;
using UnityEngine.UI;

public class UIShop_Script : MonoBehaviour
{
    enum UPGRADE_TYPE
    {
        UPGRADE_LEVEL,
        UPGRADE_SKILL,
        UPGRADE_TOUCH,
        MAX
    };

    UILabel curLevel;
    UILabel nextLevel;
    UIButton[] upgradeButtons;
    UILabel[] upgradeCoins;
    UISprite skillLevelGauge;
    UISprite touchLevelGauge;

    public static UIShop_Script current;

    void Awake()
    {
        current = this;

        NGUITools.AdjustDepth(gameObject, 10);


        upgradeButtons = new UIButton[(int)UPGRADE_TYPE.MAX];

        upgradeCoins = new UILabel[(int)UPGRADE_TYPE.MAX];


        UILabel[] labels = transform.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            if (labels[i].name.Contains("CurLVLabel"))
                curLevel = labels[i];
            else if (labels[i].name.Contains("NextLVLabel"))
                nextLevel = labels[i];
            else if (labels[i].name.Contains("LVUpGoldCnt"))
                upgradeCoins[0] = labels[i];
            else if (labels[i].name.Contains("SkillUpGoldCnt"))
                upgradeCoins[1] = labels[i];
            else if (labels[i].name.Contains("TouchUpGoldCnt"))
                upgradeCoins[2] = labels[i];
        }



        UISprite[] sprites = transform.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name.Contains("SkillUpgrade"))
                skillLevelGauge = sprites[i];
            else if (sprites[i].name.Contains("TouchUpgrade"))
                touchLevelGauge = sprites[i];
        }

        UIButton[] buttons = transform.GetComponentsInChildren<UIButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].name.Contains("LVUpButton"))
                upgradeButtons[0] = buttons[i];
            else if (buttons[i].name.Contains("SkillUpButton"))
                upgradeButtons[1] = buttons[i];
            else if (buttons[i].name.Contains("TouchUpButton"))
                upgradeButtons[2] = buttons[i];
        }
    }



    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {


    }

    public void RefreshShop()
    {
        long cost = 0;

        int lv = GameManager.Inst.characterLevel;

        if (99 == lv)
        {
            curLevel.text = "MAX";
            upgradeButtons[0].isEnabled = false;
        }
        else
        {
            curLevel.text = "LEVEL " + lv.ToString();
            upgradeButtons[0].isEnabled = true;
        }
        if (lv > 98)
        {
            nextLevel.text = "MAX";
        }
        else
        {
            nextLevel.text = "LEVEL " + (lv + 1).ToString();
        }
        cost = GameManager.Inst.GetLevelUpCost();
        if (GameManager.Inst.gold < cost)
            upgradeButtons[0].isEnabled = false;
        upgradeCoins[0].text = cost.ToString();

        skillLevelGauge.fillAmount = skillLVGauge(GameManager.Inst.skillLevel);

        if (GameManager.Inst.skillLevel == 25)
        {
            upgradeButtons[1].isEnabled = false;
        }
        else
        {
            upgradeButtons[1].isEnabled = true;
        }
        cost = GameManager.Inst.GetSkillUpCost();
        if (GameManager.Inst.gold < cost)
            upgradeButtons[1].isEnabled = false;
        upgradeCoins[1].text = cost.ToString();

        touchLevelGauge.fillAmount = skillLVGauge(GameManager.Inst.touchLevel);


        if (GameManager.Inst.touchLevel == 25)
        {
            upgradeButtons[2].isEnabled = false;
        }
        else
        {
            upgradeButtons[2].isEnabled = true;
        }

        cost = GameManager.Inst.GetTouchUpCost();
        if (GameManager.Inst.gold < cost)
            upgradeButtons[2].isEnabled = false;
        upgradeCoins[2].text = cost.ToString();

    }


    float skillLVGauge(int skillLevel)
    {
        return skillLevel * 0.03716f + (skillLevel / 5) * 0.01775f;

    }


    void OnClick()
    {
        GameManager.Inst.PlayUIClickSound();
        BackGroundManager.Inst.ShopSpriteChange(false);
        gameObject.SetActive(false);


    }


    public void LevelUpButtonOnClick()
    {
        if (GameManager.Inst.gold <= 1)
        {
            return;
        }
        GameManager.Inst.PlayUIClickSound();
        UIPopUp_Script.current.gameObject.SetActive(true);
        UIPopUp_Script.current.OpenPopUp("Are you sure?", POPUP_TYPE.POPUP_LEVELUP);

    }

    public void SkillUpButtonOnClick()
    {
        if (GameManager.Inst.gold <= 1)
        {
            return;
        }
        GameManager.Inst.PlayUIClickSound();
        UIPopUp_Script.current.gameObject.SetActive(true);
        UIPopUp_Script.current.OpenPopUp("Are you sure?", POPUP_TYPE.POPUP_SKILLUP);
    }

    public void TouchUpButtonOnClick()
    {
        if (GameManager.Inst.gold <= 1)
        {
            return;
        }

        GameManager.Inst.PlayUIClickSound();
        UIPopUp_Script.current.gameObject.SetActive(true);
        UIPopUp_Script.current.OpenPopUp("Are you sure?", POPUP_TYPE.POPUP_TOUCHUP);
    }
}
