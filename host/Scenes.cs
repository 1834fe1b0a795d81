// The scenes the code loads by name, made as the engine made them from the scene files: only the
// objects that the scripts find by name, reference in their fields, or that the jobs click, with
// the fields and button listeners that the inspector set. A UI object's world position is in
// screen pixels (overlay canvas), so each canvas sits at the screen's centre.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public static class Scenes
{
	public static void register()
	{
		Engine.registerScene("TilteScene", title);
		Engine.registerScene("maptest", maptest);
		Engine.registerScene("LoginScene", login);
		Engine.registerScene("TestMode", testMode);
		Engine.registerScene("CloudTest", cloudTest);
	}

	// The title: the menu dispatched by CommonMenusScript, the nickname dialog, the user note.
	public static void title()
	{
		camera();
		sceneInfo();
		GameObject canvas = makeCanvas();
		GameObject menus = ui("TitleMenus", canvas, 0, -100, 400, 400);
		menus.AddComponent<CommonMenusScript>();
		foreach (string name in new string[] { "StartGameButton", "RewardButton", "EditMapButton", "Note", "UpdateButton", "ShareButton" })
			button(name, menus, null);
		TitleSceneMainScript ts = new GameObject("TitleSceneScript").AddComponent<TitleSceneMainScript>();
		ts.m_waitUI = image("WaitUI", canvas);
		ts.m_dlg = image("NameDialog", canvas);
		ts.m_dlg.transform.localPosition = new Vector3(0, -720, 0);
		ts.m_usernameField = ui("UsernameField", ts.m_dlg, 0, 40, 300, 40).AddComponent<InputField>();
		button("OKButton", ts.m_dlg, ts.setUsername);
		button("CancelButton", ts.m_dlg, ts.onCancel);
		ts.m_userNote = image("UserNote", canvas);
		ts.m_userNote.SetActive(false);
		button("CloseButton", ts.m_userNote, ts.onHideNote);
		noteLabel(canvas);
		image("UIMaskA", canvas);
	}

	// The map scene: its default scene settings (the editor on the user's map), the editor, the
	// search view, the play HUD and the menus of AutoMapShowScript.
	public static void maptest()
	{
		new GameObject("DefSceneInfo").AddComponent<SceneLoadConfigScript>();
		AutoMapShowScript map = new GameObject("MapEditor").AddComponent<AutoMapShowScript>();
		ResManagerScript res = map.gameObject.AddComponent<ResManagerScript>();
		CameraConMainScript cam = camera();
		map.m_eventSys = new GameObject("EventSystem");
		map.m_eventSys.AddComponent<EventSystem>();
		GameObject canvas = makeCanvas();

		map.m_gameUI = ui("GameUI", canvas, 0, 0, 1280, 720);
		cam.m_pauseButton = image("ButtonPause", map.m_gameUI);
		image("Image", map.m_gameUI);
		text("PlayerHPText", map.m_gameUI);
		image("Coins", map.m_gameUI);
		text("CoinsText", map.m_gameUI);
		map.m_timerText = text("TimerText", map.m_gameUI).GetComponent<Text>();
		text("ScoreText", map.m_gameUI);
		foreach (string name in new string[] { "ButtonL", "ButtonR", "ButtonA", "ButtonB", "ButtonX" })
			image(name, map.m_gameUI);

		map.m_resUI = ui("ResUI", canvas, 0, 0, 1280, 720);
		map.m_resUI.AddComponent<GraphicRaycaster>();
		ui("mainMenus", map.m_resUI, 0, 0, 1280, 100);
		map.m_themeListUI = ui("ThemeList", map.m_resUI, 0, 0, 256, 360);
		TableViewExScript themes = map.m_themeListUI.AddComponent<TableViewExScript>();
		themes.m_content = ui("Content", map.m_themeListUI, 0, 0, 256, 360);
		themes.m_resManager = res;
		map.m_resListUI = ui("ResList", map.m_resUI, 0, 0, 1024, 360);
		ButtonListViewScript items = map.m_resListUI.AddComponent<ButtonListViewScript>();
		items.m_content = ui("Content", map.m_resListUI, 0, 0, 1024, 360);
		items.m_list = new List<GameObject>();
		items.m_map = map;
		themes.m_buttonList = items;
		map.m_objToolsMenu = ui("ObjToolsMenu", map.m_resUI, 0, 0, 100, 300);
		map.m_objSysToolsMenu = ui("ObjSysToolsMenu", map.m_resUI, 0, 0, 100, 300);
		button("EditorModeSysMenusButton", map.m_resUI, map.onButtonSystemMenus);
		image("Gems", map.m_resUI);
		text("GemsText", map.m_resUI);
		image("Coins", map.m_resUI);
		text("UserCoinsText", map.m_resUI);

		map.m_searchUI = ui("SearchUI", canvas, 0, 0, 1280, 720);
		map.m_searchMask = image("SearchMask", map.m_searchUI);
		map.m_searchWaitIcon = image("SearchWaitIcon", map.m_searchUI);
		GameObject bar = ui("SearchButtonBar", map.m_searchUI, 0, 0, 1280, 100);
		text("Text", button("BackButton", bar, map.onButtonSeachBack));
		text("Text", button("NextButton", bar, map.onButtonSeachNext));
		text("Text", button("PlayButton", bar, map.onButtonSeachPlay));
		text("SearchInfoTextUser", map.m_searchUI);
		text("SearchInfoTextA", map.m_searchUI);

		image("UIEditModeMask", canvas).GetComponent<Image>().color = new Color(0, 0, 0, 0);
		map.m_editModeSysMenuUI = menu("EditModeSysMenu", canvas, "BackButton", "ResetMapButton", "MainMenuButton");
		map.m_testModeSucceedUI = menu("TestSucceedMenu", canvas, "SubmitButton", "ToEditModeButton");
		map.m_testModeSucceedUI.transform.Find("SubmitButton").GetComponent<Button>().onClick.AddListener(map.onButtonSubmitMap);
		map.m_testModeEndUI = menu("TestEndMenu", canvas, "ToEditModeButton");
		map.m_testModeSubmitedUI = menu("SubmitedMenu", canvas, "ToEditModeButton", "MainMenuButton");
		map.m_testModeSubmitedAndShareUI = menu("SubmitedAndShareMenu", canvas, "ShareButton", "ToEditModeButton", "MainMenuButton");
		map.m_gameModeSucceedUI = menu("GameSucceedMenu", canvas, "NextGameButton", "MainMenuButton");
		map.m_waitIconUI = map.m_gameModeSucceedUI;
		map.m_gameGameEndUI = menu("GameOverMenu", canvas, "RetryButton", "NextGameButton", "MainMenuButton");
		map.m_gameModeSysMenuUI = menu("GameSysMenu", canvas, "BackButton", "RetryButton", "NextGameButton", "MainMenuButton");
		map.m_gameModeBuyUI = itemMenu("BuyMenu", canvas, "BuyButton", "BackButton");
		map.m_ItemShowUI = itemMenu("ItemShowMenu", canvas, "BackButton");
		map.m_sceneNoteUI = noteLabel(canvas);
		image("UIMask", canvas);
	}

	public static void login()
	{
		new GameObject("LoginSceneScript").AddComponent<LoginSceneScript>();
	}

	// The debug login screen: a button for each debug user and the other buttons of TestModeScript.
	public static void testMode()
	{
		sceneInfo();
		TestModeScript tm = new GameObject("TestModeScript").AddComponent<TestModeScript>();
		GameObject canvas = makeCanvas();
		UnityAction[] users = { tm.onUser1Button, tm.onUser2Button, tm.onUser3Button, tm.onUser4Button, tm.onUser5Button, tm.onUser6Button };
		for (int i = 0; i < users.Length; i++)
			button("sys" + (i + 1), canvas, users[i]);
		button("RegisterButton", canvas, tm.onRegisterButton);
		button("LoginButton", canvas, tm.onLoginButton);
		button("MapEditorButton", canvas, tm.onButton);
		button("PlayerModeButton", canvas, tm.onPlayerButton);
	}

	// The cloud test screen draws its own OnGUI buttons.
	public static void cloudTest()
	{
		new GameObject("AVOSCloudTestScript").AddComponent<AVOSCloudTestScript>();
	}

	// ---- the parts ----
	static CameraConMainScript camera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		go.AddComponent<Camera>().orthographicSize = 6;
		return go.AddComponent<CameraConMainScript>();
	}

	// The kept scene-load settings; once made, it survives the loads that follow.
	static void sceneInfo()
	{
		if (GameObject.Find("SceneInfo") == null)
			new GameObject("SceneInfo").AddComponent<SceneLoadConfigScript>();
	}

	static GameObject makeCanvas()
	{
		GameObject go = ui("Canvas", null, 640, 360, 1280, 720);
		go.AddComponent<Canvas>();
		return go;
	}

	static GameObject ui(string c_name, GameObject c_parent, float c_x, float c_y, float c_w, float c_h)
	{
		GameObject go = new GameObject(c_name);
		RectTransform rt = go.AddComponent<RectTransform>();
		if (c_parent) rt.SetParent(c_parent.transform, false);
		rt.localPosition = new Vector3(c_x, c_y, 0);
		rt.sizeDelta = new Vector2(c_w, c_h);
		return go;
	}

	static GameObject image(string c_name, GameObject c_parent)
	{
		GameObject go = ui(c_name, c_parent, 0, 0, 100, 100);
		go.AddComponent<Image>();
		return go;
	}

	static GameObject text(string c_name, GameObject c_parent)
	{
		GameObject go = ui(c_name, c_parent, 0, 0, 300, 50);
		go.AddComponent<Text>();
		return go;
	}

	static GameObject button(string c_name, GameObject c_parent, UnityAction c_onClick)
	{
		GameObject go = image(c_name, c_parent);
		Button bt = go.AddComponent<Button>();
		if (c_onClick != null) bt.onClick.AddListener(c_onClick);
		return go;
	}

	// A hidden menu whose buttons CommonMenusScript dispatches by name.
	static GameObject menu(string c_name, GameObject c_parent, params string[] c_buttons)
	{
		GameObject go = image(c_name, c_parent);
		go.AddComponent<CommonMenusScript>();
		foreach (string name in c_buttons) button(name, go, null);
		go.SetActive(false);
		return go;
	}

	// A menu that shows an item: its icon, a text and the item's note.
	static GameObject itemMenu(string c_name, GameObject c_parent, params string[] c_buttons)
	{
		GameObject go = menu(c_name, c_parent, c_buttons);
		CommonMenusScript cm = go.GetComponent<CommonMenusScript>();
		cm.m_imageObj = image("ItemImage", go);
		cm.m_textObj = text("ItemText", go);
		cm.m_noteObj = text("ItemNote", go);
		return go;
	}

	// The label that GDataClassScript.showNote finds by name.
	static GameObject noteLabel(GameObject c_parent)
	{
		GameObject go = ui("UINoteLabel", c_parent, 0, 300, 1280, 90);
		go.AddComponent<UINoteLabelScript>().m_text = text("NoteText", go);
		return go;
	}
}
