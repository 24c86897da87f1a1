/*
 * Stage-select panel with up to nine step buttons. Awake maps each child to a step using the third
 * '_'-separated part of its name. OnEnable shows locks on steps past
 * GameManager.Inst.openGameStep. A first click selects a step, and a second click on the same step
 * starts it.
 */
using UnityEngine;

public class UIGate_Script : MonoBehaviour {
	const int stepMax = 9;
	public static UIGate_Script current;
	int selectedStep = 0;
	GameObject[] stepObjects;
	
	void Awake(){
		current = this;
		NGUITools.AdjustDepth( this.gameObject, 10 );
		
		stepObjects = new GameObject[stepMax];
		
		GameObject child = null;
		string[] nameParts = null;

		for(int i = 0; i < transform.childCount; ++i )
		{
			child = transform.GetChild(i).gameObject;
			if(child.name.Contains("Base"))
				continue;

			nameParts = child.name.Split('_');	// 이름_Ndummy_번호

			int step =  System.Convert.ToInt32(nameParts[2]);
			if(step <= stepMax){
				stepObjects[step-1] = child;
				UIEventListener.Get(child).onClick = GateSubButtonOnClick;
			}
		}
	}
	
	void Start () {
		// Hidden once Awake has mapped the buttons, and stays hidden until it is activated again.
		gameObject.SetActive(false);
	}
	
	void Update () {
	}

	void OnEnable(){
		selectedStep = 0;

		GameObject stepObject = null;
		for(int i = 0; i < stepObjects.Length; ++i){
			stepObject = stepObjects[i];
			// Child 1 is the selection highlight and child 0 the lock. With openGameStep 3,
			// indexes 3..8 (steps 4..9) get locks.
			stepObject.transform.GetChild(1).gameObject.SetActive(false);
			if(i > GameManager.Inst.openGameStep - 1){
				stepObject.transform.GetChild(0).gameObject.SetActive(true);
			}
			else{
				stepObject.transform.GetChild(0).gameObject.SetActive(false);
			}
		}
	}

	void OnClick()
	{
		GameManager.Inst.PlayUIClickSound();
		gameObject.SetActive(false);
	}

	public void GateSubButtonOnClick(GameObject obj){			
		GameManager.Inst.PlayUIClickSound();

		string[] nameParts = obj.name.Split('_');	// 이름_Ndummy_번호
		
		int step =  System.Convert.ToInt32(nameParts[2]);

		if( step > stepMax )
			return;

		if( step > GameManager.Inst.openGameStep ){
			return;
		}

		// A second click on the selected step acts on it. If it is the current saved step, a popup
		// asks whether to continue; any other step starts a fresh battle. Either way the gate
		// closes.
		if( selectedStep == step ){
			if( selectedStep == GameManager.Inst.currentGameStep ){
				UIPopUp_Script.current.gameObject.SetActive(true);
				UIPopUp_Script.current.OpenPopUp("Continue from your last save?",POPUP_TYPE.POPUP_LEADCONTINUE,POPUP_BUTTON_TYPE.POPUP_B_OK_CANCEL);
			}
			else{
				GameManager.Inst.BattleStart(selectedStep, false);
			}
			gameObject.SetActive(false);
			return;
		}
		else{
			if(selectedStep != 0){
				stepObjects[selectedStep-1].transform.GetChild(1).gameObject.SetActive(false);
			}
		}
		
		selectedStep = step;
		stepObjects[selectedStep-1].transform.GetChild(1).gameObject.SetActive(true);
	}
}
