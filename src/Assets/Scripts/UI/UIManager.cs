/*
 * Singleton that builds and owns the NGUI hierarchy. Awake loads the root prefab and keeps it
 * across scene loads, sets up the black fade overlay and the title panel, creates three child
 * roots and then instantiates every HUD panel. Panels created later through Create land under
 * dynamicRoot unless a parent is given. The fade coroutines move the overlay alpha at 0.8 per
 * second, and ChangeToBlack and ChangeToClear keep only one of them running at a time.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoSingleton<UIManager>
{
	public enum LAYER
	{
		UI     = 8,
		UI_TOP = 9,
	};

	public GameObject root
	{
		get;
		private set;
	}

	public GameObject dynamicRoot;
	public GameObject targetRoot;
	public GameObject uiTopRoot;
	
	public UICharacter_Script uiCharacter_Script
	{
		get;
		private set;
	}
	public UISkill_Script uiSkill_Script
	{
		get;
		private set;
	}
	public UIGameEtc_Script uiGameEtc_Script
	{
		get;
		private set;
	}
	public UIShop_Script uiShop_Script{
		get;
		private set;
	}
	public UIOption_Script uiOption_Script{
		get;
		private set;
	}
	public UIGate_Script uiGate_Script{
		get;
		private set;
	}
	public UIPopUp_Script uiPopUp_Script{
		get;
		private set;
	}
	private UIPanel black;
	private UIPanel title;
	private Coroutine fade;

	void Awake()
	{
		uiCharacter_Script = null;
		uiSkill_Script = null;
		uiGameEtc_Script = null;
		uiShop_Script = null;
		uiOption_Script = null;
		uiGate_Script = null;
		
		root = Create("Prefab/UI/UI Root");
		if(root)
		{
			UIPanel[] panels = root.GetComponentsInChildren<UIPanel>();
			for(int i = 0; i < panels.Length; ++i)
			{
				if( panels[i].name.Contains("BlackPanel"))
				{
					black = panels[i];
					black.alpha = 0f;
					black.gameObject.SetActive(false);
				}
				else if( panels[i].name.Contains("TitlePanel"))
				{
					title = panels[i];
					
					// Stretches the title to cover screens wider or taller than 1024:600. At
					// 1920x1080 (aspect 1.778), x is scaled by 1920/(1.7067*1080), about 1.04; at
					// 1024x768, y is scaled by 768/600 = 1.28.
					float aspect = 1024f/600f;
					float curAspect = (float)Screen.width/Screen.height;
					
					if( curAspect > aspect )
					{
						float scale = Screen.width/(aspect*Screen.height);
						title.transform.localScale = new Vector3(scale, 1 , 1);
					}
					else if ( curAspect < aspect )
					{
						float scale = Screen.height/(600f/1024f*Screen.width);
						title.transform.localScale = new Vector3(1, scale , 1);
					}
				}
			}

			// Kept across scene loads, so the roots and panels below it survive too.
			DontDestroyOnLoad (root);
			
			ResetDynamicRoot();
			ResetTargetRoot();
			ResetUITopRoot();

			// The roots must exist first, because Create parents the panels to dynamicRoot.
			CreateGameUI();
		}
	}
	
	// Use this for initialization
	void Start () 
	{
	}

	public override void Init()
	{
	}
	
	public IEnumerator ToBlack() 
	{
		if( !black.gameObject.activeSelf )
		{
			black.gameObject.SetActive( true );
			black.alpha = 0f;
		}
		// Starting from 0, reaching 1 takes 1.25 s at 0.8 per second.
		while(black.alpha < 1.0f )
		{
			black.alpha += Time.deltaTime*0.8f;
			if( black.alpha > 1.0f )
			{
				black.alpha = 1.0f;
			}
			yield return null;
		}
	
	}
	
	public IEnumerator ToClear() 
	{
		black.alpha = 1.0f;
		while(black.alpha > 0.0f )
		{
			black.alpha -= Time.deltaTime*0.8f;
			if( black.alpha < 0.0f )
			{
				black.alpha = 0.0f;
			}
			yield return null;
		}
		// Deactivated once clear, which IsBlackShow then reports as no overlay.
		black.gameObject.SetActive(false);
	}
	
	public void ChangeToBlack()
	{
		// Stops the previous fade so two coroutines never push the alpha in opposite directions.
		if( fade != null )
			StopCoroutine( fade );
		fade = StartCoroutine( ToBlack() );
	}
	
	public void ChangeToClear()
	{
		if( fade != null )
			StopCoroutine( fade );
		fade = StartCoroutine( ToClear() );
	}
	
	public float GetBlackAlpha()
	{
		// When the overlay is inactive this returns 1, not the panel's alpha.
		if( black.gameObject.activeSelf )
		{
			return black.alpha;
		}
		return 1f;
	}
	
	public bool IsBlackShow()
	{
		return black.gameObject.activeSelf;
	}
	
	public bool IsTitleShow()
	{
		return title.gameObject.activeSelf;
	}
	
	void CreateGameUI()
	{		
		// On the Awake path every reference is still null, so each panel is simply created. The
		// else branch first replaces dynamicRoot, which destroys whatever panels were under it.
		if(uiCharacter_Script == null){
			uiCharacter_Script = Create<UICharacter_Script>("Prefab/UI/UI Character Prefab");
		}
		else{
			ResetDynamicRoot();
			uiCharacter_Script = Create<UICharacter_Script>("Prefab/UI/UI Character Prefab");
		}
			
		if(uiSkill_Script == null){
			uiSkill_Script = Create<UISkill_Script>("Prefab/UI/UI Skill Prefab");
		}
		else{
			ResetDynamicRoot();
			uiSkill_Script = Create<UISkill_Script>("Prefab/UI/UI Skill Prefab");
		}
			
		if(uiGameEtc_Script == null){
			uiGameEtc_Script = Create<UIGameEtc_Script>("Prefab/UI/UI Game Etc Prefab");
		}
		else{
			ResetDynamicRoot();
			uiGameEtc_Script = Create<UIGameEtc_Script>("Prefab/UI/UI Game Etc Prefab");
		}
			
		if(uiShop_Script == null){
			uiShop_Script = Create<UIShop_Script>("Prefab/UI/UI Shop Prefab");
		}
		else{
			ResetDynamicRoot();
			uiShop_Script = Create<UIShop_Script>("Prefab/UI/UI Shop Prefab");
		}
			
		if(uiOption_Script == null){
			uiOption_Script = Create<UIOption_Script>("Prefab/UI/UI Option Prefab");
		}
		else{
			ResetDynamicRoot();
			uiOption_Script = Create<UIOption_Script>("Prefab/UI/UI Option Prefab");
		}
			
		if(uiGate_Script == null){
			uiGate_Script = Create<UIGate_Script>("Prefab/UI/UI Gate Prefab");
		}
		else{
			ResetDynamicRoot();
			uiGate_Script = Create<UIGate_Script>("Prefab/UI/UI Gate Prefab");
		}
			
		if(uiPopUp_Script == null){
			uiPopUp_Script = Create<UIPopUp_Script>("Prefab/UI/UI PopUp Prefab");
		}
		else{
			ResetDynamicRoot();
			uiPopUp_Script = Create<UIPopUp_Script>("Prefab/UI/UI PopUp Prefab");
		}
	}
	
	public GameObject Create(string path, GameObject parent = null)
	{
		GameObject preObject = Resources.Load(path) as GameObject;
		if (preObject != null) {
			GameObject go = Instantiate(preObject) as GameObject;
			if(go)
			{
				Transform tr = go.transform;
				
				// Without a parent, the object goes under dynamicRoot, or stays at the scene top
				// level if dynamicRoot is missing.
				if( parent == null && dynamicRoot != null)
				{
					tr.parent = dynamicRoot.transform;
				}
				else if( parent != null)
				{
					tr.parent = parent.transform;
				}
					
				// Local values are copied from the prefab after parenting, because setting
				// tr.parent keeps the world transform.
				tr.localPosition	= preObject.transform.localPosition;
				tr.localRotation	= Quaternion.identity;
				tr.localScale		= preObject.transform.localScale;
			}
			return go;
		}
		return null;
	}
	
	public T Create<T>(string path, GameObject parent = null) where T : MonoBehaviour
	{
		GameObject go = Create(path, parent);
		if(go)
		{
			return go.GetComponent<T>();
		}
		return null;
	}
	
	public void ResetDynamicRoot()
	{
		if(dynamicRoot)
		{
			// DestroyImmediate removes the old root at once, so the new one never exists beside
			// it.
			DestroyImmediate(dynamicRoot);
		}
		dynamicRoot = CreateRoot("Dynamic", 0);
	}
	
	public void ResetTargetRoot()
	{
		if(targetRoot)
		{
			DestroyImmediate(targetRoot);
		}
		
		targetRoot = UITool_Script.CreateEmpty("TargetRoot", root);
		// Gets its own panel raised by depth 5. UITopRoot gets 50, so its contents draw above
		// target markers.
		targetRoot.AddComponent<UIPanel>();
		NGUITools.AdjustDepth(targetRoot, 5);
	}
	
	public void ResetUITopRoot()
	{
		if(uiTopRoot)
		{
			DestroyImmediate(uiTopRoot);
		}
		
		uiTopRoot = UITool_Script.CreateEmpty("UITopRoot", root);
		uiTopRoot.AddComponent<UIPanel>();
		NGUITools.AdjustDepth(uiTopRoot, 50);
	}

	public void SetDelayActive(GameObject go, bool state, float delay)
	{
		StartCoroutine(Coroutine_SetDelayActive(go, state, delay));
	}

	IEnumerator Coroutine_SetDelayActive(GameObject go, bool state, float delay)
	{
		// WaitForSeconds uses scaled time, so the delay does not elapse while Time.timeScale is 0.
		yield return new WaitForSeconds(delay);
		NGUITools.SetActive(go, state);
	}

	GameObject CreateRoot(string name, int depth)
	{
		GameObject go = new GameObject(name);
		if(go)
		{
			Transform tr = go.transform;
			tr.parent = root.transform;
			tr.localPosition	= Vector3.zero;
			tr.localRotation	= Quaternion.identity;
			tr.localScale		= Vector3.one;

			// Layer 8, the UI value of LAYER.
			go.layer = (int)LAYER.UI;
		}
		return go;
	}
}
