using UnityEngine;
using System.Collections;


/// <summary>
/// Title screen animation and exit. Start finds the title sprite and label and runs two coroutines.
/// The label fades in from zero over about 0.67 s, waits 1 s and starts again, without end. The
/// title sprite pops from 0 up to 1.2, down to 0.8 and settles at 1. The first click fades to black
/// through UIManager, stops this object's coroutines, clears the screen and hides the title.
/// </summary>
public class UITitle_Script : MonoBehaviour
{

    UI2DSprite titleNameSprite;
    UILabel titleLabel;

    // Use this for initialization
    void Start()
    {


        UI2DSprite[] sprites = transform.GetComponentsInChildren<UI2DSprite>();

        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name.Contains("Title2"))
            {
                titleNameSprite = sprites[i];
            }
        }

        titleLabel = transform.GetComponentInChildren<UILabel>();

        StartCoroutine(TitleLabel());
        StartCoroutine(TitleMove());
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Guards against a second click starting another TitleDisable while the fade is still running.
    /// </summary>
    bool isClickable = true;
    void OnClick()
    {
        if (isClickable == false)
            return;
        GameManager.Inst.PlayUIClickSound();
        StartCoroutine(TitleDisable());

    }

    IEnumerator TitleLabel()
    {
        titleLabel.alpha = 0;
        while (true)
        {
            titleLabel.alpha += Time.deltaTime * 1.5f;

            if (titleLabel.alpha > 1)
            {
                titleLabel.alpha = 1;
                break;
            }

            yield return null;
        }

        yield return new WaitForSeconds(1);
        // Restarts as a new coroutine, so the fade repeats about every 1.67 s until
        // StopAllCoroutines ends it.
        StartCoroutine(TitleLabel());
    }

    IEnumerator TitleMove()
    {
        // The three phases take about 0.8 s (0 to 1.2 at 1.5 per second), 0.4 s (down to 0.8) and
        // 0.2 s (back up to 1).
        titleNameSprite.transform.localScale = Vector3.zero;
        float scale = 0;
        while (true)
        {
            scale += Time.deltaTime * 1.5f;
            if (scale > 1.2f)
            {
                scale = 1.2f;
                titleNameSprite.transform.localScale = new Vector3(scale, scale, 1f);
                break;
            }
            titleNameSprite.transform.localScale = new Vector3(scale, scale, 1f);

            yield return null;
        }

        while (true)
        {
            scale -= Time.deltaTime;
            if (scale < 0.8f)
            {
                scale = 0.8f;
                titleNameSprite.transform.localScale = new Vector3(scale, scale, 1f);
                break;
            }
            titleNameSprite.transform.localScale = new Vector3(scale, scale, 1f);

            yield return null;
        }

        while (true)
        {
            scale += Time.deltaTime;
            if (scale > 1f)
            {
                scale = 1f;
                titleNameSprite.transform.localScale = new Vector3(scale, scale, 1f);
                break;
            }
            titleNameSprite.transform.localScale = new Vector3(scale, scale, 1f);

            yield return null;
        }
    }


 
    IEnumerator TitleDisable()
    {
        isClickable = false;
        // Waits for the fade to black to finish before stopping the looping title coroutines and
        // revealing the screen underneath.
        yield return StartCoroutine(UIManager.Inst.ToBlack());
        StopAllCoroutines();
        UIManager.Inst.ChangeToClear();
        gameObject.SetActive(false); 
    }
}
