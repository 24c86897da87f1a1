using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared confirm dialog with one or two buttons. Awake publishes it as current and finds the
/// message label and its buttons. Callers activate the object and then call OpenPopUp with a
/// message and a POPUP_TYPE. The dialog stores that type, lays out the buttons, and later hands the
/// type to GameManager.PopUpOK or PopUpCancel, so GameManager decides what each answer means.
/// </summary>
public class UIPopUp_Script : MonoBehaviour
{

    UILabel popUpLabel;
    UIButton okButton;
    UIButton cancelButton;
    UILabel okLabel;
    UILabel cancelLabel;

    public static UIPopUp_Script current;

    /// <summary>
    /// Remembered from the last OpenPopUp so the button handlers can tell GameManager which
    /// question was answered.
    /// </summary>
    public POPUP_TYPE popUpType { get; private set; }
    public POPUP_BUTTON_TYPE popUpButtonType { get; private set; }

    void Awake()
    {
        current = this;

        NGUITools.AdjustDepth(gameObject, 16);

        // Depends on the child order: the message label must be the second child.
        popUpLabel = transform.GetChild(1).GetComponent<UILabel>();
        UIButton[] buttons = transform.GetComponentsInChildren<UIButton>();

        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].name.Contains("Ok Button"))
            {
                okButton = buttons[i];
                okLabel = okButton.GetComponentInChildren<UILabel>();
            }
            else if (buttons[i].name.Contains("Cancel Button"))
            {
                cancelButton = buttons[i];
                cancelLabel = cancelButton.GetComponentInChildren<UILabel>();
            }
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
    void OnClick()
    {

        gameObject.SetActive(false);


    }
    /// <summary>
    /// With OK only, the cancel button is hidden and OK is centred at x 0. Otherwise OK moves to x
    /// 108 beside the cancel button.
    /// </summary>
    public void OpenPopUp(string str, POPUP_TYPE type, POPUP_BUTTON_TYPE buttonType = POPUP_BUTTON_TYPE.POPUP_B_OK_CANCEL)
    {
        popUpLabel.text = str;
        popUpType = type;
        popUpButtonType = buttonType;

        if (buttonType == POPUP_BUTTON_TYPE.POPUP_B_OK)
        {
            cancelButton.gameObject.SetActive(false);
            okButton.transform.localPosition = new Vector3(0, -54, 0);
        }
        else
        {
            cancelButton.gameObject.SetActive(true);
            okButton.transform.localPosition = new Vector3(108, -54, 0);
        }

        // Only POPUP_LEADCONTINUE relabels the buttons Yes/No, and every other type resets them to
        // OK/Cancel.
        if (type == POPUP_TYPE.POPUP_LEADCONTINUE)
        {
            okLabel.text = "Yes";
            cancelLabel.text = "No";
        }
        else
        {
            okLabel.text = "OK";
            cancelLabel.text = "Cancel";
        }

    }
    public void OkButtonOnClick()
    {
        GameManager.Inst.PlayUIClickSound();
        // The dialog is hidden before GameManager handles the answer, so a popup opened again from
        // that handler stays visible.
        gameObject.SetActive(false);
        GameManager.Inst.PopUpOK(popUpType);

    }

    public void CancelButtonOnClick()
    {
        GameManager.Inst.PlayUIClickSound();
        gameObject.SetActive(false);
        GameManager.Inst.PopUpCancel(popUpType);

    }

}
