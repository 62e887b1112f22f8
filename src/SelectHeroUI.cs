/*
 * Runs a full-screen picker with two horizontally scrolling virtual lists, one of heroes and one
 * of scenes. The item nearest each list's middle is scaled up and treated as the current choice.
 * When a scroll ends, OnCheckHero or OnCheckScene reads that centred index and fills texts, stars
 * and lock state from PlayerPrefs and the InitData tables. OnShown aims the main camera and
 * scrolls to the saved hero, OnSelectHero writes the choice back to PlayerPrefs, and OnHide resets
 * the camera settings OnShown changed.
 */
using UnityEngine;
using FairyGUI;

public class SelectHeroUI :Window{
	GTextField txt_hero_info;
	GTextField txt_Lv;
	GTextField txt_use;
	GButton btn_select;
	GList virList_shop;
	GList virList_scenes;
	GTextField txt_scene;
	GTextField txt_lock;
	/// <summary>
	/// Player progress read from PlayerPrefs in OnShown. OnCheckScene compares it with each scene's
	/// lock level, so it must be loaded before OnCheckScene runs.
	/// </summary>
	int _playerLevel = 0;
	
	GTextField txt_des;

	GList vir_star;

	GLoader stpe_icon;

	/// <summary>
	/// Star count of the centred hero, written by OnCheckHero and read by RenderListItemStar during
	/// the star list's re-render.
	/// </summary>
	int starNumber = 0;


	public SelectHeroUI ():base (){
		
	}
	protected override void OnInit()
	{
		contentPane = UIPackage.CreateObject("JumpRun", "SelectHeroUI").asCom;
		GRoot.inst.AddChild(this);
		MakeFullScreen();
		this.AddRelation(GRoot.inst, RelationType.Size);
		this.Center();
		this.sortingOrder = 2;
		this.position = new Vector3(0,0,-300);
		contentPane.GetChild("btn_hero").asButton.title = LanguageManger.OnLanguageChage(58);
		contentPane.GetChild("btn_scene").asButton.title = LanguageManger.OnLanguageChage(59);

		contentPane.GetChild ("btn_close").onClick.Add (()=>{
			Hide ();
		});

		txt_hero_info = contentPane.GetChild ("txt_hero_info").asTextField;
		txt_Lv = contentPane.GetChild ("txt_Lv").asTextField;
		txt_use = contentPane.GetChild ("txt_use").asTextField;
		txt_des = contentPane.GetChild ("txt_des").asTextField;
		stpe_icon = contentPane.GetChild ("stpe_icon").asLoader;
		vir_star = contentPane.GetChild ("vir_star").asList;
		virList_shop = contentPane.GetChild ("vir_list").asList;
		virList_shop.SetVirtual ();
		virList_shop.itemRenderer = RenderListItem;
		// Two extra slots pad the ends and RenderListItem hides them, so heroes occupy indices 1
		// to COUNT_HERO_TOTAL_NUMBER and the first and last hero can still reach the middle.
		virList_shop.numItems = 2 + PlayerDataInfo.COUNT_HERO_TOTAL_NUMBER;
		virList_shop.scrollPane.onScroll.Add(DoSpecialEffect);
		virList_shop.scrollPane.onScrollEnd.Add(() => {
			Debug.Log("<color=red>结束 onScrollEnd= </color> " + (virList_shop.GetFirstChildInView () + 1) % virList_shop.numItems);
			OnCheckHero ();
		});
		DoSpecialEffect ();
		btn_select = contentPane.GetChild ("btn_select").asButton;
		btn_select.title = LanguageManger.OnLanguageChage(102);
		btn_select.onClick.Add (OnSelectHero);

		contentPane.GetChild ("btn_tip").onClick.Add (()=> {
			if(MainUI.gcom_levelDesUI == null){
				MainUI.gcom_levelDesUI = new LevelDesUI();
				
			}
			MainUI.gcom_levelDesUI.Show();
		});
		txt_scene = contentPane.GetChild ("txt_scene").asTextField;
		txt_lock = contentPane.GetChild ("txt_lock").asTextField;

		virList_scenes = contentPane.GetChild ("vir_scene_list").asList;
		virList_scenes.SetVirtual ();
		virList_scenes.itemRenderer = RenderListItemScene;
		// Nine slots with the same end padding, leaving scenes 1 to 7 visible.
		virList_scenes.numItems = 9;
		virList_scenes.scrollPane.onScroll.Add(DoSpecialEffectScene);
		virList_scenes.scrollPane.onScrollEnd.Add(() => {
			OnCheckScene ();
		});
		DoSpecialEffectScene ();
	}

	private void RenderListItemScene(int index, GObject obj)
	{
		SceneItem item = (SceneItem)obj;
		item.SetPivot(0.5f, 0.5f);
		if (index == 0 || index == virList_scenes.numItems - 1) {
			item.visible = false;
		} else {
			item.visible = true;
			item.OnSetModel (index);
		}

	}

	void OnSelectHero(){
		// The first item in view sits one left of the centred one, so adding 1 gives the centred
		// index. With 12 items and item 4 first in view, the hero id is 5; item 11 first in view
		// wraps to 0.
		int heroId = (virList_shop.GetFirstChildInView () + 1) % virList_shop.numItems;

		// Unlocked heroes are saved directly, their select counter keyed by heroId + 1000 is
		// incremented, evt_model_show goes out with 1 and the window closes.
		if (heroId <= MainUI.GetInstance ().OnGetMaxHero()) {
			PlayerPrefs.SetInt (PlayerDataInfo.data_model_hero_id, heroId);
			PlayerPrefs.SetInt (PlayerDataInfo.data_model_isSelect, 1);
			Debug.Log (" OnSelectHero ===   " + heroId);
			int hero = heroId + 1000;
			Umeng.Analytics.Event ("role_" + heroId + "_select_time");
			int sumhero = PlayerPrefs.GetInt (PlayerDataInfo.data_role_select_time_ + hero) + 1;
			PlayerPrefs.SetInt (PlayerDataInfo.data_role_select_time_ + hero, sumhero);
			Messenger.Broadcast<int> (PlayerEvent.evt_model_show, 1);
			Hide ();
			return;
		} 

		// The sign-in trial hero is stored as "heroId#time" and can be selected when it is above
		// the unlocked maximum.
		string[] seedRole =PlayerPrefs.GetString(PlayerDataInfo.data_sign_seed_heroId).Split('#');

		// Only the trial hero reaches this repeat of the save steps; any other locked id leaves
		// the window open with nothing saved.
		if (heroId == int.Parse(seedRole[0])) {
			Debug.Log(" 选择 20 ");
			PlayerPrefs.SetInt (PlayerDataInfo.data_model_hero_id, heroId);
			PlayerPrefs.SetInt (PlayerDataInfo.data_model_isSelect, 1);
			Debug.Log (" OnSelectHero ===   " + heroId);
			int hero = heroId + 1000;
			Umeng.Analytics.Event ("role_" + heroId + "_select_time");
			int sumhero = PlayerPrefs.GetInt (PlayerDataInfo.data_role_select_time_ + hero) + 1;
			PlayerPrefs.SetInt (PlayerDataInfo.data_role_select_time_ + hero, sumhero);
			Messenger.Broadcast<int> (PlayerEvent.evt_model_show, 1);
			Hide ();
		}
	}

	/// <summary>
	/// Screen sizes are ints, so the divisions truncate. A 1080 by 2340 screen gives 2340/1080 = 2,
	/// which beats 1.78, then 2340/120 = 19 minus 1920/120 = 16 returns 3. A 1080 by 1920 screen
	/// gives 1 and returns 0.
	/// </summary>
	private float OnGetScreenHeightOffset(){

		float designIphoneWidth = 1080;
		float designIphoneHeight = 1920;


		float sS = 0;
		if (Screen.height/Screen.width > designIphoneHeight/designIphoneWidth)
		{
			float hight = designIphoneHeight / (designIphoneWidth / 9);
			float sj_hight = Screen.height / (Screen.width / 9);
			Debug.Log("  sjhight -  hight= "+ (sj_hight - hight));
			sS = sj_hight - hight;
		}
		else
		{
			sS = 0;
		}
		float fff = sS;
		Debug.Log("onsss========" + fff);
		return fff;

	}

	protected override void OnShown(){
		MainUI.GetInstance ().OnLight (true);

		Camera.main.transform.position = StageCamera.main.transform.position;
		Camera.main.clearFlags = CameraClearFlags.Depth;
		// An offset of 3 gives 98 and an offset of 0 gives 101, while 7 or more falls to 95, so
		// the angle stays between 95 and 101.
		Camera.main.fieldOfView = (101 - OnGetScreenHeightOffset() > 94) ? 101 - OnGetScreenHeightOffset() : 95;
		Camera.main.cullingMask = -1;
		Camera.main.farClipPlane = 3000;
		Camera.main.depth = 3;
		MainUI.GetInstance ().OnDeleteSeedHero ();
		_playerLevel = PlayerPrefs.GetInt (PlayerDataInfo.data_player_guanka);
		int heroId = (virList_shop.GetFirstChildInView () + 1) % virList_shop.numItems;
		Debug.Log(" OnShown ===" + heroId);
		// Selects and scrolls to the item just left of the saved hero, so the +1 mapping in
		// OnCheckHero names the saved hero; a saved id of 3 selects index 2.
		this.virList_shop.AddSelection (PlayerPrefs.GetInt (PlayerDataInfo.data_model_hero_id)-1,true);
		OnCheckHero ();
		this.virList_shop.RefreshVirtualList ();

		OnCheckScene ();
		this.virList_scenes.RefreshVirtualList ();
	}

	void DoSpecialEffectScene()
	{
		// Items within one width of the view centre grow linearly to 2x at the exact centre, and
		// half a width away gives 1.5. Anything farther drops to 0.6.
		float midX = virList_scenes.scrollPane.posX + virList_scenes.viewWidth / 2;
		int cnt = virList_scenes.numChildren;
		for (int i = 0; i < cnt; i++)
		{
			GObject obj = virList_scenes.GetChildAt(i);
			float dist = Mathf.Abs(midX - obj.x - obj.width /2);
			if (dist >= obj.width)
				obj.SetScale(0.6f,0.6f);
			else
			{
				float ss = 1 + (1 - dist /obj.width) * 1;
				obj.SetScale(ss, ss);
			}
		}
	}

	void DoSpecialEffect()
	{
		// Gentler than the scene list: 1.8x at the centre, 1.4x at half a width, and 1x from one
		// full width away.
		float midX = virList_shop.scrollPane.posX + virList_shop.viewWidth / 2;
		int cnt = virList_shop.numChildren;
		for (int i = 0; i < cnt; i++)
		{
			GObject obj = virList_shop.GetChildAt(i);
			float dist = Mathf.Abs(midX - obj.x - obj.width /2);
			if (dist >= obj.width)//no scaling
				obj.SetScale(1,1);
			else
			{
				float ss = 1 + (1 - dist /obj.width) * 0.8f;
				obj.SetScale(ss, ss);
			}
		}
	}
	void RenderListItem(int index, GObject obj)
	{
		GButton item = (GButton)obj;
		item.SetPivot(0.5f, 0.5f);
		item.title = index.ToString ();
		GLoader icon = item.GetChild ("icon").asLoader;
		// Padding slots stay hidden. Visible heroes load the icon named by their index and are
		// tinted black above the unlocked maximum.
		if (index==0 || index== virList_shop.numItems-1) {
			item.visible = false;
		} else {
			item.visible = true;
			item.icon = "ui://JumpRun/" + index;
			if (index <= MainUI.GetInstance ().OnGetMaxHero ()) {
				icon.color = Color.white;
			} else {
				icon.color = Color.black;
			}
			// The trial hero is drawn untinted even when locked, overriding the tint above.
			string[] seedRole =PlayerPrefs.GetString(PlayerDataInfo.data_sign_seed_heroId).Split('#');
			if (index == int.Parse(seedRole[0])) {
				icon.color = Color.white;
				icon.alpha = 1;
			}
		}
	}

	void OnCheckHero(){
		int heroId = (virList_shop.GetFirstChildInView () + 1) % virList_shop.numItems;

		txt_hero_info.text = LanguageManger.OnLanguageChage(29) + PlayerPrefs.GetFloat (PlayerDataInfo.data_hero_blood_value_ + (heroId+1000)) + "   " + LanguageManger.OnLanguageChage(30) + PlayerPrefs.GetFloat (PlayerDataInfo.data_hero_attack_value_ + (heroId+1000));
		int level = PlayerPrefs.GetInt (PlayerDataInfo.data_hero_level_ + (heroId+1000));
		// The saved hero level indexes the level table for the stars, the description and the step
		// icon.
		starNumber = InitData.cfg_heroLevelData_list [level].StarNumber;
		if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional) {
			txt_Lv.text = "Lv " + heroId + "   " + InitData.cfg_heroBase_list [heroId+1000].Name;
			txt_des.text = InitData.cfg_heroLevelData_list[level].Des;
		} 
		else if (MainUI.language == SystemLanguage.Vietnamese) {
			txt_Lv.text = "Lv " + heroId + "   " + InitData.cfg_heroBase_list [heroId+1000].Name_vietnamese;
			txt_des.text = InitData.cfg_heroLevelData_list[level].Des_vietnamese;
		}
		else {
			txt_Lv.text = "Lv " + heroId + "   " + InitData.cfg_heroBase_list [heroId+1000].Name_english;
			txt_des.text = InitData.cfg_heroLevelData_list[level].Des_english;
		}

		stpe_icon.url = "ui://JumpRun/L_"+ InitData.cfg_heroLevelData_list[level].Stpe;

		// Assigning numItems re-renders the five star slots using the starNumber set above.
		vir_star.SetVirtual ();
		vir_star.itemRenderer = RenderListItemStar;
		vir_star.numItems = 5;
		btn_select.enabled = true;
		txt_use.text = string.Empty;
		// The rules apply in order. The in-use hero and locked heroes get a disabled button, and
		// locked heroes also hide their details. The trial-hero check runs last and re-enables
		// selection whatever came before.
		if (heroId == PlayerPrefs.GetInt (PlayerDataInfo.data_model_hero_id)) {
			btn_select.enabled = false;
			txt_use.text = LanguageManger.OnLanguageChage(31);
		}
		if (heroId>MainUI.GetInstance().OnGetMaxHero()) {
			btn_select.enabled = false;
			txt_hero_info.visible = false;
			txt_des.visible = false;
			stpe_icon.visible = false;
			vir_star.visible = false;
			contentPane.GetChild ("btn_tip").visible = false;
		} else {
			txt_des.visible = true;
			stpe_icon.visible = true;
			vir_star.visible = true;
			txt_hero_info.visible = true;
			contentPane.GetChild ("btn_tip").visible = true;
		}



		string[] seedRole =PlayerPrefs.GetString(PlayerDataInfo.data_sign_seed_heroId).Split('#');
		if (heroId == int.Parse(seedRole[0])) {
			btn_select.enabled = true;
			txt_use.text = string.Empty;
		}
	}

	void RenderListItemStar(int index, GObject obj)
	{
		GImage item = (GImage)obj;

		// With starNumber 3, slots 0 to 2 are enabled and slots 3 and 4 are not.
		if (starNumber > index) {
			item.enabled = true;
		} else {
			item.enabled = false;
		}

	}


	void OnCheckScene(){
		// The same centred-index mapping, but here the result indexes cfg_sceneData_list directly,
		// with no 1000 offset.
		int sceneId = (virList_scenes.GetFirstChildInView () + 1) % virList_scenes.numItems;

		if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional) {
			txt_scene.text = InitData.cfg_sceneData_list[sceneId].Name;
		} 
		else if (MainUI.language == SystemLanguage.Vietnamese) {
			txt_scene.text = InitData.cfg_sceneData_list[sceneId].Name_vietnamese;
		}
		else {
			
			txt_scene.text = InitData.cfg_sceneData_list[sceneId].Name_english;
		}

		// The test is strict, so level 10 against LockLevel 10 still shows the lock text. That
		// text replaces each "20" in string 9 with the lock level.
		if (_playerLevel > InitData.cfg_sceneData_list [sceneId].LockLevel) {
			txt_lock.text = LanguageManger.OnLanguageChage(96);
		} else {
			txt_lock.text = LanguageManger.OnLanguageChage(9).Replace("20", InitData.cfg_sceneData_list [sceneId].LockLevel.ToString());
		}
	}

	protected override void OnHide(){
		MainUI.GetInstance ().OnLight (false);
		Camera.main.transform.position = Vector3.zero;
		Camera.main.clearFlags = CameraClearFlags.Depth;
		Camera.main.fieldOfView = 1;
		Camera.main.farClipPlane = 1;
		Camera.main.depth = -1;

	}
}
