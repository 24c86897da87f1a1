using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill gauge and button on the play screen. GameManager feeds progress through SetSkillGauge,
/// which sets the fill and picks the button state. Below half the button is disabled, from half up
/// to full it offers the first skill, and at full it offers the second. Every time the object is
/// enabled, the gauge resets to empty.
/// </summary>
public class UISkill_Script : MonoBehaviour
{

    UISprite skillGauge;
    UIButton skillButton;

    public static UISkill_Script current;


    void Awake()
    {
        current = this;
        NGUITools.AdjustDepth(gameObject, 10);
        Transform tr = null;

        // Looks only at direct children, not deeper descendants.
        for (int i = 0; i < transform.childCount; i++)
        {
            tr = transform.GetChild(i);

            if (tr.name.Contains("Gauge"))
                skillGauge = tr.GetComponent<UISprite>();
            else if (tr.name.Contains("Skill2Button"))
                skillButton = tr.GetComponent<UIButton>();
        }
    }


    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Runs after Awake, so the references are already set. Each enable starts from an empty gauge
    /// with the button disabled.
    /// </summary>
    void OnEnable()
    {
        skillGauge.fillAmount = 0;
        skillButton.isEnabled = false;
        skillButton.normalSprite = "s1_off";
    }


    void Update()
    {

    }


    /// <summary>
    /// Values above max are clamped to a full gauge. For example, 30 of 40 gives 0.75, which shows
    /// s1_on and enables the button, while 45 of 40 gives 1 and shows s2_on.
    /// </summary>
    public void SetSkillGauge(float curValue, float maxValue)
    {
        float rate;
        if (curValue > maxValue)
            rate = 1;
        else
            rate = curValue / maxValue;

        skillGauge.fillAmount = rate;

        if (rate < 0.5f)
        {
            skillButton.isEnabled = false;
            skillButton.normalSprite = "s1_off";
        }
        else if (rate == 1)
        {
            skillButton.isEnabled = true;
            skillButton.normalSprite = "s2_on";

        }
        else
        {
            skillButton.isEnabled = true;
            skillButton.normalSprite = "s1_on";
        }
    }

    public void SkillButtonOnClick()
    {
        // An exact 1, which SetSkillGauge only sets when the value reaches max, fires the second
        // skill. Any lower fill fires the first.
        if (skillGauge.fillAmount == 1)
        {
            GameManager.Inst.PlayUIClickSound();
            GameManager.Inst.OnSkill2ndButtonPressed();
        }
        else
        {
            GameManager.Inst.PlayUIClickSound();
            GameManager.Inst.OnSkill1stButtonPressed();
        }
    }





}
