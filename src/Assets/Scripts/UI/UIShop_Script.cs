using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upgrade shop for character level, skill and touch. Awake publishes the instance and fills the
/// per-upgrade arrays by name substring. RefreshShop redraws the level texts, the two gauges, the
/// costs and whether each button is enabled, all from GameManager's state. The upgrade buttons only
/// open a confirm popup with a specific POPUP_TYPE, and the popup passes that type to GameManager
/// when answered.
/// </summary>
public class UIShop_Script : MonoBehaviour
{
    /// <summary>
    /// Indexes the upgradeButtons and upgradeCoins arrays. MAX is the array length, which is 3.
    /// </summary>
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
            // The patterns are checked in order, so names must not match two of them. Any slot
            // that is not found stays null and fails in RefreshShop.
            if (labels[i].name.Contains("CurLVLabel"))
                curLevel = labels[i];
            else if (labels[i].name.Contains("NextLVLabel"))
                nextLevel = labels[i];
            else if (labels[i].name.Contains("LVUpGoldCnt"))
                upgradeCoins[(int)UPGRADE_TYPE.UPGRADE_LEVEL] = labels[i];
            else if (labels[i].name.Contains("SkillUpGoldCnt"))
                upgradeCoins[(int)UPGRADE_TYPE.UPGRADE_SKILL] = labels[i];
            else if (labels[i].name.Contains("TouchUpGoldCnt"))
                upgradeCoins[(int)UPGRADE_TYPE.UPGRADE_TOUCH] = labels[i];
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
                upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_LEVEL] = buttons[i];
            else if (buttons[i].name.Contains("SkillUpButton"))
                upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_SKILL] = buttons[i];
            else if (buttons[i].name.Contains("TouchUpButton"))
                upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_TOUCH] = buttons[i];
        }
    }



    // Use this for initialization
    void Start()
    {
        // Hidden only after Awake has collected its children.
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

        // Level 99 is the cap: the current level shows MAX and the button is disabled. The
        // next-level text uses lv > 98, so it also shows MAX at 99.
        if (99 == lv)
        {
            curLevel.text = "MAX";
            upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_LEVEL].isEnabled = false;
        }
        else
        {
            curLevel.text = "LEVEL " + lv.ToString();
            upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_LEVEL].isEnabled = true;
        }
        if (lv > 98)
        {
            nextLevel.text = "MAX";
        }
        else
        {
            nextLevel.text = "LEVEL " + (lv + 1).ToString();
        }
        // Cost is checked after the level-cap check, so lacking gold can only disable a button,
        // never re-enable a capped one. The cost is displayed either way.
        cost = GameManager.Inst.GetLevelUpCost();
        if (GameManager.Inst.gold < cost)
            upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_LEVEL].isEnabled = false;
        upgradeCoins[(int)UPGRADE_TYPE.UPGRADE_LEVEL].text = cost.ToString();

        // The skill cap is 25, and the same enable-then-check-gold order applies as for the level
        // button.
        skillLevelGauge.fillAmount = skillLVGauge(GameManager.Inst.skillLevel);

        if (GameManager.Inst.skillLevel == 25)
        {
            upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_SKILL].isEnabled = false;
        }
        else
        {
            upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_SKILL].isEnabled = true;
        }
        cost = GameManager.Inst.GetSkillUpCost();
        if (GameManager.Inst.gold < cost)
            upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_SKILL].isEnabled = false;
        upgradeCoins[(int)UPGRADE_TYPE.UPGRADE_SKILL].text = cost.ToString();

        // Touch uses the same gauge formula and the same cap of 25 as skill.
        touchLevelGauge.fillAmount = skillLVGauge(GameManager.Inst.touchLevel);


        if (GameManager.Inst.touchLevel == 25)
        {
            upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_TOUCH].isEnabled = false;
        }
        else
        {
            upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_TOUCH].isEnabled = true;
        }

        cost = GameManager.Inst.GetTouchUpCost();
        if (GameManager.Inst.gold < cost)
            upgradeButtons[(int)UPGRADE_TYPE.UPGRADE_TOUCH].isEnabled = false;
        upgradeCoins[(int)UPGRADE_TYPE.UPGRADE_TOUCH].text = cost.ToString();

    }


    /// <summary>
    /// Maps an upgrade level to a gauge fill. Each level adds 0.03716, and each completed group of
    /// five adds a further 0.01775 through integer division. For example, level 4 gives 0.14864,
    /// level 5 gives 0.20355, and level 10 gives 0.3716 + 0.0355 = 0.4071.
    /// </summary>
    float skillLVGauge(int skillLevel)
    {
        return skillLevel * 0.03716f + (skillLevel / 5) * 0.01775f;

    }


    /// <summary>
    /// Clicking the panel's own collider closes the shop and switches the background's shop sprite
    /// off.
    /// </summary>
    void OnClick()
    {
        GameManager.Inst.PlayUIClickSound();
        BackGroundManager.Inst.ShopSpriteChange(false);
        gameObject.SetActive(false);


    }


    public void LevelUpButtonOnClick()
    {
        // With 1 gold or less nothing happens, not even the click sound. Otherwise the purchase is
        // only confirmed through the popup here.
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
