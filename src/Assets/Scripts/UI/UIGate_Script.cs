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
		
		GameObject tmpObj = null;
		string[] tmpStr = null;

		for(int i = 0; i < transform.childCount; ++i )
		{
			tmpObj = transform.GetChild(i).gameObject;
			if(tmpObj.name.Contains("Base"))
				continue;

			tmpStr = tmpObj.name.Split('_');	// 이름_Ndummy_번호

			int step =  System.Convert.ToInt32(tmpStr[2]);
			if(step <= stepMax){
				stepObjects[step-1] = tmpObj;
				UIEventListener.Get(tmpObj).onClick = GateSubButtonOnClick;
			}
		}
	}
	
	void Start () {
		gameObject.SetActive(false);
	}
	
	void Update () {
	}

	void OnEnable(){
		selectedStep = 0;

		GameObject tmpObj = null;
		for(int i = 0; i < stepObjects.Length; ++i){
			tmpObj = stepObjects[i];
			tmpObj.transform.GetChild(1).gameObject.SetActive(false);
			if(i > GameManager.Inst.openGameStep - 1){
				tmpObj.transform.GetChild(0).gameObject.SetActive(true);
			}
			else{
				tmpObj.transform.GetChild(0).gameObject.SetActive(false);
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

		string[] tmpStr = obj.name.Split('_');	// 이름_Ndummy_번호
		
		int step =  System.Convert.ToInt32(tmpStr[2]);

		if( step > stepMax )
			return;

		if( step > GameManager.Inst.openGameStep ){
			return;
		}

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
