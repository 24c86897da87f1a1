/*
 * Builds the town and battle backdrops and switches between them. Awake creates a town root and a
 * battle root, fills them with textured quads, sprites, clouds, trees and wind, then hides the
 * battle root. MoveHome and MoveBattleArea stop every running spawn coroutine, toggle the roots
 * and start one self-rescheduling spawner: clouds in town, trees in battle. Each spawner reuses
 * the first inactive pooled object or adds a new one to its list, so the pools only grow.
 * ChangeBoostScale passes the boost on to the scrolling layers and the visible trees, and starts
 * wind spawning while the boost scale is 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BackGroundManager : MonoSingleton<BackGroundManager>
{
	GameObject bgTop, townBgTop;	// battle base
	GameObject grass, road, tree_back, sky;
	GameObject townSky, townCastle, townWall, townShop, townGate, townBox1, townBox2; // 도시
	Sprite[] cloudSprites;
	Sprite[] townSprites;			// 타운 맵에서 사용하는 이미지들
	List<Cloud_Script> eachClouds;

	List<Tree_Script> eachTrees;
	List<Wind_Script> eachWinds;
	Sprite[] treeSprites;

	void Awake()
	{
		// Empty objects used as parents, so a whole backdrop can be shown or hidden with one
		// SetActive call.
		bgTop = new GameObject("BgTop");
		bgTop.transform.position = Vector3.zero;

		townBgTop = new GameObject("TownBgTop");
		townBgTop.transform.position = Vector3.zero;


		eachClouds = new List<Cloud_Script>();

		eachTrees = new List<Tree_Script>();
		eachWinds = new List<Wind_Script>();

	
		CreateTownBackGround();
		CreateBattleBackGround();


		// The game starts in town; the battle root stays hidden until MoveBattleArea.
		bgTop.SetActive(false);
	}

	void Start() {

	}

	void Update() {
	}

	IEnumerator ShowTreeObject(float nextTime)
	{
		yield return new WaitForSeconds(nextTime);

		bool isFind = false;
		// isFind limits reuse to the first inactive tree, but the loop still walks the whole list.
		foreach ( Tree_Script treeScript in eachTrees ) {
			if ( !treeScript.gameObject.activeSelf && !isFind ) {
				treeScript.gameObject.SetActive(true);
				treeScript.ResetData();
				isFind = true;
			}
		}
		

		if ( !isFind ) {
			GameObject obj = new GameObject("tree");
			obj.transform.parent = bgTop.transform;

			Tree_Script treeScript = obj.AddComponent<Tree_Script>();
			// Integer Random.Range excludes the upper bound, so only tree sprites 0 to 2 are used;
			// sprite 3 is kept for wind.
			treeScript.SetSprite( treeSprites[Random.Range(0,3)] );
			treeScript.ResetData();

			eachTrees.Add(treeScript);
		}

		// Reschedules itself every 0.05 to 0.3 s until StopAllCoroutines runs in MoveHome or
		// MoveBattleArea.
		StartCoroutine ( ShowTreeObject ( Random.Range ( 0.05f, 0.3f ) ) ) ;
	}

	IEnumerator ShowCloudObject(float nextTime)
	{
		yield return new WaitForSeconds(nextTime);

		bool isFind = false;
		foreach ( Cloud_Script cloudScript in eachClouds ) {
			if ( !cloudScript.gameObject.activeSelf && !isFind ) {
				cloudScript.gameObject.SetActive(true);
				cloudScript.ResetData();
				isFind = true;
			}
		}
		

		if ( !isFind ) {
			GameObject obj = new GameObject("cloud");
			obj.transform.parent = townBgTop.transform;

			Cloud_Script cloudScript = obj.AddComponent<Cloud_Script>();
			// Picks cloud sprite 0 or 1; new clouds go under the town root.
			cloudScript.SetSprite( cloudSprites[Random.Range(0,2)] );
			cloudScript.ResetData();

			eachClouds.Add(cloudScript);
		}

		// The next cloud comes after 5 to 15 s.
		StartCoroutine ( ShowCloudObject (Random.Range ( 5.0f, 15.0f ) ) );
	}

	IEnumerator ShowWindObject(float nextTime)
	{
		yield return new WaitForSeconds(nextTime);

		bool isFind = false;
		foreach ( Wind_Script windScript in eachWinds ) {
			if ( !windScript.gameObject.activeSelf && !isFind ) {
				windScript.gameObject.SetActive(true);
				windScript.ResetData();
				isFind = true;
			}
		}
		
		if ( !isFind ) {
			GameObject obj = new GameObject("wind");

			// Scaled to 100, like the pooled winds made in CreateBattleBackGround.
			obj.transform.localScale = new Vector3(100,100,1);
			obj.transform.parent = bgTop.transform;

			Wind_Script windScript = obj.AddComponent<Wind_Script>();
			windScript.SetSprite(treeSprites[3]);
			windScript.ResetData();

			eachWinds.Add(windScript);
		}

		// The chain ends at the first spawn where the boost scale is no longer 2; ChangeBoostScale
		// starts it again.
		if ( GameManager.Inst.playBoostScale == 2 )
			StartCoroutine ( ShowWindObject ( Random.Range ( 0f, 0.2f ) ) ) ;
	}

	GameObject CreateTile(string name, string shaderName, string textureName)
	{
		GameObject background = new GameObject(name);

		background.transform.localScale = Vector3.one;
		background.transform.eulerAngles = Vector3.zero;
		MeshFilter filter = background.AddComponent<MeshFilter>();
		Mesh mesh = new Mesh();
		MeshRenderer renderer = background.AddComponent<MeshRenderer>();

		// A unit quad centred on the origin, with vertices top-left, top-right, bottom-left and
		// bottom-right. The UVs cover the whole texture, and triangles 0-1-2 and 2-1-3 split the
		// quad in two. Callers scale the object to its pixel size, for example 1024 by 600.
		mesh.vertices = new[] { new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
		mesh.uv = new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0) };
		mesh.triangles = new[] { 0, 1, 2, 2, 1, 3 };
		mesh.RecalculateNormals();
		filter.mesh = mesh;
		// Reading renderer.material gives this renderer its own material instance, so each tile's
		// texture and shader are set separately.
		renderer.material.mainTexture = (Texture)Resources.Load(textureName);
		renderer.material.shader = Shader.Find(shaderName);

		return background;
	}
	
	void CreateTownBackGround()
	{
		// The town layers sit around x 2000, and their z values stack them from 7 (sky) down to 2
		// (boxes).
		townSky = CreateTile("townBg", "Unlit/Transparent", "BG/townSky" );
		townSky.transform.position = new Vector3 ( 2000, 0, 7 );
		townSky.transform.localScale = new Vector3 ( 1024f , 600, 1.0f);
		townSky.transform.parent = townBgTop.transform;

		townCastle = new GameObject ( "townCastle" );
		townCastle.transform.parent = townBgTop.transform;
		townCastle.transform.position = new Vector3 ( 1913f , 217, 6 );
		townCastle.transform.localScale = new Vector3 ( 100f , 100f, 1.0f);
		townCastle.transform.eulerAngles = Vector3.zero;

		townWall = CreateTile("townBg", "Unlit/Transparent", "BG/townWall" );
		townWall.transform.position = new Vector3 ( 2000, 0, 4 );
		townWall.transform.localScale = new Vector3 ( 1024f , 600, 1.0f);
		townWall.transform.parent = townBgTop.transform; 


		townShop = new GameObject ( "shop" );
		townShop.transform.parent = townBgTop.transform;
		townShop.transform.position = new Vector3 ( 1659.5f , 15f, 3f );
		townShop.transform.localScale = new Vector3 ( 100f , 100f, 1.0f);
		townShop.transform.eulerAngles = Vector3.zero;

		townGate = new GameObject ( "gate" );
		townGate.transform.parent = townBgTop.transform;
		townGate.transform.position = new Vector3 ( 2377.5f , 27f, 3f );
		townGate.transform.localScale = new Vector3 ( 100f , 100f, 1.0f);
		townGate.transform.eulerAngles = Vector3.zero;


		townBox1 = new GameObject ( "box1" );
		townBox1.transform.parent = townBgTop.transform;
		townBox1.transform.position = new Vector3 ( 1636f , -208f, 2f );
		townBox1.transform.localScale = new Vector3 ( 100f , 100f, 1.0f);
		townBox1.transform.eulerAngles = Vector3.zero;

		townBox2 = new GameObject ( "box2" );
		townBox2.transform.parent = townBgTop.transform;
		townBox2.transform.position = new Vector3 ( 2350.5f , -219f, 2f );
		townBox2.transform.localScale = new Vector3 ( 100f , 100f, 1.0f);
		townBox2.transform.eulerAngles = Vector3.zero;

		// Sprites are assigned by name substring and the first matching branch wins. The open shop
		// sprite is not used here but in ShopSpriteChange, and the gate and shop also get a
		// collider and a button script.
		townSprites = Resources.LoadAll<Sprite>("BG/Town");
		cloudSprites = new Sprite[2];
		for ( int i = 0; i < townSprites.Length; i++ ) {
			if ( townSprites[i].name.Contains("townCastle") ) {
				SpriteRenderer renderer = townCastle.AddComponent<SpriteRenderer>();
				renderer.sprite = townSprites[i];
			} else if ( townSprites[i].name.Contains("gate") ) {
				SpriteRenderer renderer = townGate.AddComponent<SpriteRenderer>();
				renderer.sprite = townSprites[i];
				townGate.AddComponent<PolygonCollider2D>();
				townGate.AddComponent<GateButton_Script>();
			} else if ( townSprites[i].name.Contains("shop_c") ) {
				SpriteRenderer renderer = townShop.AddComponent<SpriteRenderer>();
				renderer.sprite = townSprites[i];
				townShop.AddComponent<PolygonCollider2D>();
				townShop.AddComponent<ShopButton_Script>();
			} else if ( townSprites[i].name.Contains("box1") ) {
				SpriteRenderer renderer = townBox1.AddComponent<SpriteRenderer>();
				renderer.sprite = townSprites[i];
			} else if ( townSprites[i].name.Contains("box2") ) {
				SpriteRenderer renderer = townBox2.AddComponent<SpriteRenderer>();
				renderer.sprite = townSprites[i];
			} else if ( townSprites[i].name.Contains("cloud1") ) {
				cloudSprites[0] = townSprites[i];
			} else if ( townSprites[i].name.Contains("cloud2") ) {
				cloudSprites[1] = townSprites[i];
			}
		}


		// town cloud gen
		GameObject cloud = null;
		Cloud_Script cloudScript = null;

		Vector3 cloudPos;
		// Two starting clouds, one per cloud sprite, at x 1800 and 2200; the position is read
		// after ResetData and only x is replaced.
		float[] basePosX = {1800.0f,2200.0f};
		for ( int i = 0; i < 2; i++ ) {
			cloud = new GameObject ( "cloud" );
			cloud.transform.parent = townBgTop.transform;
			cloudScript = cloud.AddComponent<Cloud_Script>();
			cloudScript.SetSprite(cloudSprites[i]);
			cloudScript.ResetData();
			cloudPos = cloud.transform.position;
			cloudPos.x = basePosX[i];
			cloudScript.SetDPos(cloudPos);
			eachClouds.Add(cloudScript);
		}
	}
	


	void CreateBattleBackGround()
	{

		grass = CreateTile("grass", "Unlit/Transparent", "BG/grass" );
		road = CreateTile("road", "Unlit/Transparent", "BG/road" );
		tree_back = CreateTile("tree_back", "Unlit/Transparent", "BG/tree_back" );
		sky = CreateTile("sky", "Unlit/Transparent", "BG/sky" );

		// grass
		grass.transform.position = new Vector3 ( 0f, -245.5f, -2.5f ); 
		grass.transform.localScale = new Vector3 ( 1024f , 109, 1.0f);
		Offset_Script offScript = grass.AddComponent<Offset_Script>();
		offScript.SetSpeedValue(1f);
		grass.transform.parent = bgTop.transform; 

		road.transform.position = new Vector3 ( 0f, -109f, 2f ); 
		road.transform.localScale = new Vector3 ( 1024f , 384.0f, 1.0f);
		offScript = road.AddComponent<Offset_Script>();
		offScript.SetSpeedValue(0.5f);
		road.transform.parent = bgTop.transform; 

		tree_back.transform.position = new Vector3 ( 0f, 149, 4.0f ); 
		tree_back.transform.localScale = new Vector3 ( 1024f , 302f, 1.0f);
		offScript = tree_back.AddComponent<Offset_Script>();
		offScript.SetSpeedValue(0.3f);
		tree_back.transform.parent = bgTop.transform; 

		sky.transform.position = new Vector3 ( 0f, 127f, 5f ); 
		sky.transform.localScale = new Vector3 ( 1024f , 346f, 1.0f);
		offScript = sky.AddComponent<Offset_Script>();
		offScript.SetSpeedValue(0.15f);
		sky.transform.parent = bgTop.transform; 
		

		// tree gen
		treeSprites = Resources.LoadAll<Sprite>("BG/tree");

		GameObject tree = null;
		Tree_Script treeScript = null;

		Vector3 treePos;
		// One starting tree per entry, 13 in all, each with a random sprite from 0 to 2 and only
		// its x taken from this table.
		float[] basePosX = {334.6821f,450.9842f,42.69306f,499.9832f,-601.488f,-374.3826f,-232.2273f,-319.0903f,-141.6007f,136.7226f,156.5409f,685.1597f,720f};
		for ( int i = 0; i < basePosX.Length; i++ ) {
			tree = new GameObject ( "tree" );
			tree.transform.parent = bgTop.transform;
			treeScript = tree.AddComponent<Tree_Script>();
			treeScript.SetSprite( treeSprites[Random.Range(0,3)] );
			treeScript.ResetData();
			treePos = tree.transform.position;
			treePos.x = basePosX[i];
			treeScript.SetDPos(treePos);
			eachTrees.Add(treeScript);
		}

		GameObject wind = null;
		Wind_Script windScript = null;

		// Five wind objects are pooled inactive; ShowWindObject activates them and adds more only
		// when none is inactive. treeSprites must hold at least four sprites to reach index 3.
		for ( int i = 0; i < 5; i++ ) {
			wind = new GameObject ( "wind" );
			wind.transform.localScale = new Vector3(100,100,1);
			wind.transform.parent = bgTop.transform;
			windScript = wind.AddComponent<Wind_Script>();
			windScript.SetSprite(treeSprites[3]);
			windScript.ResetData();
			eachWinds.Add(windScript);
			wind.SetActive(false);
		}
	}

	public void MoveHome()
	{
		// Stops the tree, wind and cloud chains before switching, so only a new cloud chain runs
		// in town.
		StopAllCoroutines();
		bgTop.SetActive(false);
		townBgTop.SetActive(true);

		// Sets the shop back to its closed sprite on every return home.
		ShopSpriteChange(false);

		StartCoroutine ( ShowCloudObject (Random.Range ( 5.0f, 15.0f ) ) );
	}

	public void MoveBattleArea()
	{
		// Stops the cloud chain; trees start appearing after 0.1 to 0.5 s.
		StopAllCoroutines();
		bgTop.SetActive(true);
		townBgTop.SetActive(false);

		StartCoroutine ( ShowTreeObject ( Random.Range ( 0.1f, 0.5f ) ) ) ;
	}

	public void ShopSpriteChange(bool isOpen)
	{
		SpriteRenderer renderer = townShop.GetComponent<SpriteRenderer>();
		// Walks every town sprite and keeps the last name match, so several shop_o or shop_c
		// sprites resolve to the last one.
		for ( int i = 0; i < townSprites.Length; i++ ) {
			if ( !isOpen && townSprites[i].name.Contains("shop_c") ) {
				renderer.sprite = townSprites[i];
			}

			if ( isOpen && townSprites[i].name.Contains("shop_o") ) {
				renderer.sprite = townSprites[i];
			}
		}
	}


	public void ChangeBoostScale()
	{
		grass.GetComponent<Offset_Script>().ChangeBoostScale();
		road.GetComponent<Offset_Script>().ChangeBoostScale();
		tree_back.GetComponent<Offset_Script>().ChangeBoostScale();
		sky.GetComponent<Offset_Script>().ChangeBoostScale();

		// Inactive trees are skipped here.
		foreach ( Tree_Script treeScript in eachTrees ) {
			if ( treeScript.gameObject.activeSelf ) {
				treeScript.ChangeBoostScale();
			}
		}
		
		// boost 상황이면 나무잎을 막 날게 하면 된다.
		if ( GameManager.Inst.playBoostScale == 2 )
			StartCoroutine ( ShowWindObject ( 0f ) ) ;
	}
}
