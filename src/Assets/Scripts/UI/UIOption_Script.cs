/*
 * Options panel for the BGM, effect sound and vibration settings and for quitting. Awake publishes
 * the instance as current and finds its labels and buttons by name substring. Start then hides the
 * panel, so those lookups run while it is still active. Each toggle asks GameManager to flip its
 * setting and then calls RefreshButton, which reads the settings back and redraws every ON/OFF
 * label and sprite. Quitting is passed on to the shared popup as POPUP_QUIT.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOption_Script : MonoBehaviour
{

    UILabel bgmButtonLabel;
    UILabel effectSoundButtonLabel;
    UILabel vibrationButtonLabel;
    UIButton bgmButton;
    UIButton effectSoundButton;
    UIButton vibrationButton;

    /// <summary>
    /// Static handle that the gate and shop buttons read to check whether the options panel is
    /// open.
    /// </summary>
    public static UIOption_Script current;


    void Awake()
    {
        current = this;

        // Raises the depth of every widget under this panel by 10 so it draws over the main
        // screen.
        NGUITools.AdjustDepth(gameObject, 10);

        UILabel[] labels = transform.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            // An else-if chain, so a label whose name matches an earlier pattern is never taken
            // for a later one. A label that matches no pattern leaves its field null.
            if (labels[i].name.Contains("BGM_Label"))
                bgmButtonLabel = labels[i];
            else if (labels[i].name.Contains("Sound_Label"))
                effectSoundButtonLabel = labels[i];
            else if (labels[i].name.Contains("Vibration_Label"))
                vibrationButtonLabel = labels[i];
        }

        UIButton[] buttons = transform.GetComponentsInChildren<UIButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].name.Contains("UI_BGMButton"))
                bgmButton = buttons[i];
            else if (buttons[i].name.Contains("UI_SoundButton"))
                effectSoundButton = buttons[i];
            else if (buttons[i].name.Contains("UI_VibrationButton"))
                vibrationButton = buttons[i];
        }


    }
    // Use this for initialization
    void Start()
    {

        // Hides the panel after Awake has already collected its children.
        gameObject.SetActive(false);


    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Closes the panel when its own collider is clicked, the same way as the cancel button.
    /// </summary>
    void OnClick()
    {

        GameManager.Inst.PlayUIClickSound();
        gameObject.SetActive(false);


    }

    public void CancelButtonOnClick()
    {
        GameManager.Inst.PlayUIClickSound();
        gameObject.SetActive(false);


    }

    public void QuitButtonOnClick()
    {
        GameManager.Inst.PlayUIClickSound();
        UIPopUp_Script.current.gameObject.SetActive(true);
        // Uses the popup's default OK/Cancel layout. The answer reaches GameManager as POPUP_QUIT.
        UIPopUp_Script.current.OpenPopUp("Do you want quit the game?", POPUP_TYPE.POPUP_QUIT);
    }
    public void BGMButtonOnClick()
    {
        GameManager.Inst.PlayUIClickSound();
        GameManager.Inst.ChangeBGMMute();
        RefreshButton();
    }

    public void EffectSoundButtonOnClick()
    {
        GameManager.Inst.PlayUIClickSound();
        GameManager.Inst.ChangeEffectSoundMute();
        RefreshButton();
    }
    public void VibrationButtonOnClick()
    {
        GameManager.Inst.PlayUIClickSound();
        GameManager.Inst.ChangeVibrationOFF();
        RefreshButton();
    }

    /// <summary>
    /// Redraws all three toggles from GameManager's current state rather than flipping only one, so
    /// any caller can resync the panel. BGM is read through IsBGMMute(), while the other two are
    /// read from public fields.
    /// </summary>
    public void RefreshButton()
    {
        if (GameManager.Inst.IsBGMMute())
        {

            bgmButtonLabel.text = "OFF";
            bgmButton.normalSprite = "optionBtOff";

        }
        else
        {

            bgmButtonLabel.text = "ON";
            bgmButton.normalSprite = "optionBtOn";
        }
        if (GameManager.Inst.effectSoundMute)
        {
            effectSoundButtonLabel.text = "OFF";
            effectSoundButton.normalSprite = "optionBtOff";
        }
        else
        {
            effectSoundButtonLabel.text = "ON";
            effectSoundButton.normalSprite = "optionBtOn";
        }
        if (GameManager.Inst.vibrationOFF)
        {
            vibrationButtonLabel.text = "OFF";
            vibrationButton.normalSprite = "optionBtOff";
        }
        else
        {
            vibrationButtonLabel.text = "ON";
            vibrationButton.normalSprite = "optionBtOn";
        }
    }


}
