/*
 * Grows the shop button while the pointer is over it and any key or mouse button is held, and
 * shrinks it back otherwise. The click then plays a sound and runs GameManager's MoveOpenShop
 * coroutine. Hover and release are both ignored while the shop, option or gate panel is open, and
 * a release is also ignored while the title or black screen shows.
 */
using UnityEngine;


public class ShopButton_Script : MonoBehaviour
{
    /// <summary>
    /// Must be set again by OnMouseOver each frame, because Update clears it after use.
    /// </summary>
    bool isUp;
    float scale = 100f;
    
	// Use this for initialization
	void Start ()
	{
	  
	 
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if(isUp)
	    {

            // Growth reads the current x scale and caps it at 110, and shrinking floors it at 100.
            // At 150 units a second, the full swing takes about 0.067 s.
            scale = transform.localScale.x;
            scale += Time.deltaTime * 150f;
            if (scale > 110f)
                scale = 110f;
            transform.localScale = new Vector3(scale, scale, 1f);
        }
	    else
	    {
            scale -= Time.deltaTime * 150f;
            if (scale < 100f)
                scale = 100f;
            transform.localScale = new Vector3(scale, scale, 1f);
        }
        isUp = false;
	}
    void OnMouseOver()
    {
        if (UIShop_Script.current.gameObject.activeSelf == true)
            return;

        if (UIOption_Script.current.gameObject.activeSelf == true)
            return;

        if (UIGate_Script.current.gameObject.activeSelf == true)
            return;
        if (Input.anyKey)
        {
            isUp = true;
        }
    }
    void OnMouseUp()
    {
        if (UIShop_Script.current.gameObject.activeSelf == true)
            return;

        if (UIOption_Script.current.gameObject.activeSelf == true)
            return;

        if (UIGate_Script.current.gameObject.activeSelf == true)
            return;

        if (UIManager.Inst.IsTitleShow())
            return;

        if (UIManager.Inst.IsBlackShow())
            return;

        GameManager.Inst.PlayUIClickSound();
        // Runs under this button's lifetime, because it is started on this component.
        StartCoroutine(GameManager.Inst.MoveOpenShop());
    }

}
