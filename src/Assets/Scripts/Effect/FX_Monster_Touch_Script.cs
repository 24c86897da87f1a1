/*
 * Feeds GameManager's monster-touch frames to the base sprite player.
 */
using UnityEngine;

public class FX_Monster_Touch_Script : FX_Sprite_Script {
	protected override Sprite[] GetSprites()
	{
		return GameManager.Inst.GetFXMonsterTouchSprites();
	}
}
