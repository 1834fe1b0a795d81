using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	// The level scenes are not part of this project: each test makes what the scripts need.
	public class LevelTests
	{
		static CameraConMainScript camera()
		{
			GameObject go = tagged(new GameObject("Main Camera"), "MainCamera");
			go.transform.position = new Vector3(0, 0, -10);
			go.AddComponent<Camera>().orthographicSize = 6;
			return go.AddComponent<CameraConMainScript>();
		}
		static void kill(string c_name) { Engine.run(() => Object.Destroy(GameObject.Find(c_name))); }
		static GameObject ui(string c_name, System.Type c_type = null)
		{
			GameObject go = new GameObject(c_name);
			go.AddComponent<RectTransform>();
			return c_type == null ? go : go.AddComponent(c_type).gameObject;
		}
		static void text(string c_name) { ui(c_name, typeof(Text)); }
		static string textOf(string c_name) { return GameObject.Find(c_name).GetComponent<Text>().text; }
		static GameObject tagged(GameObject c_go, string c_tag) { c_go.tag = c_tag; return c_go; }
		static void foe(float c_x, float c_y) { tagged(box("Enemy", "enemy", c_x, c_y, 1, 1, false), "enemy").AddComponent<Rigidbody2D>(); }
		static GameObject box(string c_name, string c_layer, float c_x, float c_y, float c_w, float c_h, bool c_trigger)
		{
			GameObject go = new GameObject(c_name);
			if (c_layer != null) go.layer = LayerMask.NameToLayer(c_layer);
			go.transform.position = new Vector3(c_x, c_y, 0);
			BoxCollider2D b = go.AddComponent<BoxCollider2D>();
			b.size = new Vector2(c_w, c_h); b.isTrigger = c_trigger;
			return go;
		}
		// The player: a body, a solid circle and the pickup trigger, with its sword unless unarmed.
		static PlayerConScript player(float c_x, float c_y, bool c_unarmed = false)
		{
			GameObject go = tagged(new GameObject("Player"), "Player");
			go.layer = LayerMask.NameToLayer("player");
			go.transform.position = new Vector3(c_x, c_y, 0);
			go.AddComponent<CircleCollider2D>();
			CircleCollider2D pick = go.AddComponent<CircleCollider2D>();
			pick.isTrigger = true; pick.radius = 0.16f;
			PlayerConScript pc = go.AddComponent<PlayerConScript>();
			pc.m_body = go.AddComponent<Rigidbody2D>();
			pc.m_b_ani = go.AddComponent<Animator>();
			// The engine gives a string field an empty text, never none.
			pc.m_itemSword = pc.m_itemShield = "";
			pc.m_swordBase = new GameObject("SwordBase");
			GameObject body = new GameObject("Body");
			foreach (GameObject c in new GameObject[] { pc.m_swordBase, body }) c.transform.SetParent(go.transform, false);
			if (!c_unarmed)
			{
				(pc.m_gun = new GameObject("PlayerSword")).transform.SetParent(go.transform, false);
				pc.m_gun.AddComponent<SwordScript>().m_fixed = true;
			}
			body.AddComponent<Animator>();
			pc.m_aniScript = body.AddComponent<AniScript>();
			return pc;
		}
		// A sword lying in the level, picked up by walking into it.
		static GameObject swordAt(string c_name, float c_x)
		{
			GameObject go = tagged(box(c_name, "reward", c_x, 0, 1, 1, true), "reward");
			RewardCommonScript rs = go.AddComponent<RewardCommonScript>();
			rs.m_type = "sword"; rs.m_canEat = false; rs.m_path = "item/weapon/SwordA";
			go.AddComponent<SwordScript>().m_fixed = true; go.AddComponent<Rigidbody2D>();
			return go;
		}
		static GameObject mask() { return ui("UIMask", typeof(Image)); }
		static void hud()
		{
			text("CoinsText"); text("PlayerHPText");
			GameObject bar = ui("PlayerHpBar", typeof(Image));
			bar.GetComponent<Image>().sprite = Resources.Load<Sprite>("ui/hpBar");
			bar.AddComponent<ProgressUIForCanvasScript>();
		}
		// The map editor object the camera's menus read their panels from.
		static AutoMapShowScript mapEditor()
		{
			AutoMapShowScript map = new GameObject("MapEditor").AddComponent<AutoMapShowScript>();
			map.enabled = false;
			(map.m_gameGameEndUI = ui("GameOverMenu")).SetActive(false);
			(map.m_gameModeSysMenuUI = ui("GameSysMenu")).SetActive(false);
			return map;
		}

		[Fact]
		public void L1PlayerMovesPicksUpAttacksJumpsTakesHitsAndDies()
		{
			World.fresh();
			PlayerConScript pc = null; GameObject coin = null, sword = null, oldSword = null;
			Engine.run(() =>
			{
				camera(); mask(); hud();
				box("Ground", "ground", 0, -1.5f, 40, 1, false);
				pc = player(0, 0, true);
				coin = tagged(box("Coin", "reward", 3, 0, 1, 1, true), "reward");
				coin.AddComponent<RewardCommonScript>().m_type = "coins";
				RewardCommonScript hat = tagged(box("Hat", "reward", 1.2f, 0, 1, 1, true), "reward").AddComponent<RewardCommonScript>();
				hat.m_type = "clothes_h"; hat.m_path = "item/hatA";
				(hat.m_att = hat.gameObject.AddComponent<AttributeScript>()).m_resName = "HatA";
				// The first sword is worn until the second replaces it.
				oldSword = swordAt("SwordA", 1.6f);
				sword = swordAt("SwordB", 2);
			});
			Engine.frames(2);
			Assert.Equal("10/10", textOf("PlayerHPText"));

			// Unarmed, the attack runs its timer out with no sword to end.
			Input.hold(KeyCode.I, 1);
			Engine.frames(12);
			Assert.Equal(0, pc.attactT);
			Assert.Empty(Engine.exceptions);

			Input.hold(KeyCode.D, 30);
			Engine.frames(31);
			Assert.Equal(3f, pc.transform.position.x, 2);
			Assert.False(coin);
			Assert.Equal(1, GDataClassScript.Instance.m_coinsCount);
			Assert.Equal("1", textOf("CoinsText"));
			Assert.Equal("HatA", pc.m_aniScript.m_h_res);
			Assert.Equal("item/hatA", pc.m_itemH);
			Assert.Same(sword, pc.m_gun);
			Assert.Same(pc.m_swordBase.transform, sword.transform.parent);
			Assert.False(oldSword);

			Input.hold(KeyCode.I, 1);
			Engine.frames(2);
			Assert.Equal(3, pc.m_b_ani.GetInteger("status"));
			Assert.True(pc.m_gun.GetComponent<SwordScript>().m_time > 0);
			Engine.frames(6);
			// The picked sword is the player's slug: a box ahead that it reaches takes its blow.
			ItemCommonScript crate = null;
			Engine.run(() => (crate = box("Crate", "box", 3.8f, 0, 1, 1, false).AddComponent<ItemCommonScript>()).m_hp = 1);
			Engine.frames(2);
			Assert.False(crate);

			Engine.run(() => foe(3, 0));
			Engine.frames(2);
			Assert.Equal(9f, pc.m_hp);
			Assert.Equal("9/10", textOf("PlayerHPText"));
			// The HP bar's fill is cut from the bar's place in its texture and starts at its left edge.
			RectTransform bar = GameObject.Find("PlayerHpBar").GetComponent<RectTransform>(), fill = (RectTransform)bar.GetChild(0);
			Assert.Equal(bar.GetComponent<Image>().sprite.rect.y, fill.GetComponent<Image>().sprite.rect.y);
			Assert.Equal(bar.position.x - bar.pivot.x * bar.sizeDelta.x, fill.position.x - fill.pivot.x * fill.sizeDelta.x, 3);
			Assert.True(pc.cantRecvATK);

			// A at a save point saves the sword, and still jumps.
			Engine.run(() =>
			{
				RewardCommonScript save = tagged(box("SavePoint", "reward", 3, 0, 1, 1, true), "reward").AddComponent<RewardCommonScript>();
				save.m_type = "SavePoint"; save.m_canEat = false;
			});
			Engine.frames(2);
			Input.hold(KeyCode.O, 1);
			Engine.frames(2);
			Assert.Equal(1, pc.jumping);
			Assert.True(pc.transform.position.y > 0);
			Assert.Equal("item/weapon/SwordA", PlayerPrefs.GetString("itemSword"));
			// The next level's player starts with the saved sword.
			PlayerConScript next = null;
			Engine.run(() => next = player(40, 0, true));
			Engine.frames(2);
			Assert.Equal("PlayerSword", next.m_gun.name);
			Assert.Same(next.m_swordBase.transform, next.m_gun.transform.parent);

			// At 0 HP the next hit kills: game over is messaged and its panel shown a second later.
			AutoMapShowScript map = null;
			Engine.run(() => map = mapEditor());
			pc.m_hp = 0; pc.cantRecvATKCount = 1;
			Engine.run(() => foe(3, pc.transform.position.y));
			Engine.frames(2);
			Assert.Equal("killedPlayer", pc.name);
			Assert.Equal("0/10", textOf("PlayerHPText"));
			Engine.frames(80);
			Assert.True(map.m_gameGameEndUI.activeSelf);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void L2CameraFollowsInItsModesWithinTheLevelFrame()
		{
			World.fresh();
			CameraConMainScript cam = null; GameObject t = null;
			Engine.run(() =>
			{
				(cam = camera()).targetObj = t = new GameObject("Target");
				box("CamFrame", null, 10, 5, 40, 20, false);
				// A background with no tile map to size it by stays where it is.
				new GameObject("BackgroundA");
			});
			Engine.frames(1);
			float w = 1280f / 720f * 12f;
			// The frame (-10,-5)..(30,15) pushes the view's left and bottom edges onto it.
			Assert.Equal(-10 + w / 2, cam.transform.position.x, 3);
			Assert.Equal(1f, cam.transform.position.y, 3);

			// Mode 0: a player running right may lead the centre by a sixteenth of the view.
			float x0 = cam.transform.position.x;
			t.transform.position = new Vector3(x0 + w / 16 + 0.03f, 1, 0);
			Engine.frames(1);
			Assert.Equal(x0 + 0.03f, cam.transform.position.x, 3);

			// Mode 4: leaving the box latches the camera onto the player, past the frame.
			cam.m_mode = 4;
			t.transform.position = new Vector3(x0 + 8, 1, 0);
			Engine.frames(1);
			Assert.Equal(1, cam.fixedToTarget);
			t.transform.position = new Vector3(-30, -20, 0);
			Engine.frames(1);
			Assert.Equal(new Vector3(-30, -20, -10), cam.transform.position);

			// With no CamFrame the frame is the TiledMapDraw map's (30 by 30 cells of 1.28); at the
			// map's centre its background (half as wide, 0.7 as tall) is centred on the view.
			GameObject bk = null;
			Engine.registerScene("L6", () =>
			{
				(cam = camera()).targetObj = t = new GameObject("Target");
				new GameObject("Tiles").AddComponent<TiledMapDraw>();
				bk = new GameObject("BackgroundA");
			});
			Engine.loadScene("L6");
			Engine.frames(1);
			float side = 30 * 1.27999f;
			Assert.Equal(w / 2, cam.transform.position.x, 3);
			Assert.Equal(6f, cam.transform.position.y, 3);
			t.transform.position = cam.transform.position = new Vector3(side / 2, side / 2, -10);
			Engine.frames(1);
			Assert.Equal(side / 2, bk.transform.position.x + side / 4, 3);
			Assert.Equal(side / 2, bk.transform.position.y + side * 0.35f, 3);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void L2CameraFadesShowsAndHidesPanelsPausesResumesAndShowsSuccess()
		{
			World.fresh();
			CameraConMainScript cam = null; AutoMapShowScript map = null; GameObject uiMask = null;
			Engine.run(() =>
			{
				cam = camera(); uiMask = mask(); map = mapEditor();
				cam.m_pauseButton = ui("ButtonPause", typeof(Image));
				foreach (string n in new string[] { "ButtonResume", "ButtonRestart", "ButtonQuit", "TextTitle", "CanvasSucess" }) ui(n, typeof(Image));
				text("PlayerHPTextA"); text("CoinsTextA");
			});
			Engine.frames(40);
			Assert.Equal(new Vector2(1, 1), uiMask.GetComponent<RectTransform>().sizeDelta);

			EventSystem.click(cam.m_pauseButton);
			Engine.frames(25);
			Assert.True(map.m_gameModeSysMenuUI.activeSelf);
			Engine.run(() => cam.hideThisUI(map.m_gameModeSysMenuUI));
			Engine.frames(25);
			Assert.False(map.m_gameModeSysMenuUI.activeSelf);
			Assert.Equal(1f, Time.timeScale);

			EventSystem.click(GameObject.Find("ButtonResume"));
			Engine.frames(40);
			Assert.Equal(-1000f, GameObject.Find("ButtonQuit").GetComponent<RectTransform>().anchoredPosition.x);
			Assert.Equal(7f, cam.GetComponent<Camera>().orthographicSize);

			// A level scene has no MapEditor: pause and game over stop time under the mask alone.
			kill("MapEditor");
			Engine.frames(1);
			EventSystem.click(cam.m_pauseButton);
			Engine.frames(25);
			Assert.Equal(0f, Time.timeScale);
			EventSystem.click(GameObject.Find("ButtonResume"));
			Engine.run(() => cam.onButtonGameOver(null));
			Engine.frames(60);
			Assert.Equal(0f, Time.timeScale);
			EventSystem.click(GameObject.Find("ButtonResume"));

			// The success panel stops time two seconds after the level's success.
			Engine.run(() => cam.onButtonGameSuccess("L3"));
			Engine.frames(101);
			Assert.Equal(0f, Time.timeScale);
			Assert.Empty(Engine.exceptions);
		}

		// Wave groups start in turn, each once the zone is empty and the group before has all entered.
		[Fact]
		public void L3ArenaLocksTheCameraStartsItsWavesInTurnAndClearingEndsTheLevel()
		{
			World.fresh();
			EnemyManagerScript arena = null, hall = null; ObjEnterScript a = null, b = null; GameObject guard = null; PlayerConScript pc = null;
			Engine.registerScene("L3", () =>
			{
				camera(); pc = player(0, 0);
				hall = box("Hall", null, -10, 0, 6, 6, true).AddComponent<EnemyManagerScript>();
				hall.m_timeScaleWhenClear = false;
				foe(-10, 0);
				arena = box("Arena", null, 10, 0, 10, 10, true).AddComponent<EnemyManagerScript>();
				arena.m_toLoadSceneWhenClear = "AUTOLOADNEXT";
				guard = tagged(box("Guard", "enemy", 13, 0, 1, 1, true), "enemy");
				guard.AddComponent<Rigidbody2D>();
				foreach (string n in new string[] { "WaveA", "WaveB" })
				{
					ObjEnterScript w = box(n, null, 12, 0, 4, 4, true).AddComponent<ObjEnterScript>();
					w.m_objA = tagged(box(n + "Bat", "enemy", 100, 0, 1, 1, true), "enemy");
					w.m_objACount = 2; w.m_objATime = 5;
					if (a == null) a = w; else b = w;
				}
				arena.m_enterA = a; arena.m_enterB = b;
			});
			Engine.loadScene("L3");
			Engine.frames(2);
			CameraConMainScript cam = Camera.main.GetComponent<CameraConMainScript>();
			// The hall's enemy is killed before the player comes in: entering clears it at once.
			kill("Enemy");
			Engine.frames(1);
			pc.transform.position = new Vector3(-10, 0, 0);
			Engine.frames(1);
			Assert.Null(cam.m_enemyCommon);
			Assert.False(hall);
			Assert.Equal(1, arena.getEnemyCount());
			pc.transform.position = new Vector3(5.5f, 0, 0);
			Engine.frames(1);
			Assert.Same(arena, cam.m_enemyCommon);
			Assert.Equal(0, a.m_action);
			// Locked, the view keeps the zone (5..15) in sight and the running player inside the view.
			cam.targetObj = pc.gameObject;
			Input.hold(KeyCode.D, 250);
			Engine.frames(251);
			float half = 1280f / 720f * 6f;
			Assert.InRange(cam.transform.position.x, 15 - half, 5 + half);
			Assert.InRange(pc.transform.position.x, 20f, cam.transform.position.x + half + 0.01f);

			guard.transform.position = new Vector3(100, 0, 0);
			Engine.frames(10);
			Assert.Equal(1, a.m_action);
			kill("WaveABat(Clone)");
			Engine.frames(10);
			Assert.Equal(0, b.m_action);
			kill("WaveABat(Clone)");
			Engine.frames(1);
			Assert.Equal(1, b.m_action);
			Engine.frames(16);
			kill("WaveBBat(Clone)"); Engine.frames(1); kill("WaveBBat(Clone)");
			Engine.frames(2);
			Assert.Null(cam.m_enemyCommon);
			Assert.Equal(0.1f, Time.timeScale, 3);
			Assert.Equal("FixedPlayer", pc.name);
			Assert.Equal("L4", GDataClassScript.Instance.curScene);
			Assert.False(arena);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void L4LoadPointKeepsThePlayerFadesAndLoadsTheNextScene()
		{
			World.fresh();
			PlayerConScript pc = null; GameObject uiMask = null;
			Engine.registerScene("L1", () =>
			{
				camera(); uiMask = mask(); pc = player(0, 0);
				box("ExitA", null, 2, 0, 1, 1, true).AddComponent<LoadPointScript>().m_sceneName = "L9";
				box("ExitB", null, 8, 0, 1, 1, true).AddComponent<LoadPointScript>().m_sceneName = "L2";
			});
			Engine.registerScene("L2", () => { camera(); mask(); new GameObject("Player").transform.position = new Vector3(-3, 4, 0); });
			Engine.loadScene("L1");
			Engine.frames(40);
			Input.hold(KeyCode.D, 15);
			Engine.frames(16);
			Assert.Equal("FixedPlayer", pc.name);
			Assert.Equal("L9", Camera.main.GetComponent<CameraConMainScript>().m_nextScene);
			Engine.frames(40);
			Assert.True(uiMask.GetComponent<Image>().color.a >= 1);
			Assert.Contains("Error: Scene 'L9' couldn't be loaded because it has not been added to the build settings.", Engine.log);
			Assert.Equal("L1", Application.loadedLevelName);

			pc.transform.position = new Vector3(8, 0, 0);
			Engine.frames(3);
			Assert.Equal("L2", Application.loadedLevelName);
			Assert.Same(pc.gameObject, GameObject.Find("Player"));
			Assert.Equal(new Vector3(-3, 4, 0), pc.transform.position);
			Assert.Empty(Engine.exceptions);
		}

		static SlugCommonScript slug(string c_layer, bool c_fixed)
		{
			GameObject go = tagged(box("Slug", c_layer, 27.5f, 2, 0.2f, 0.2f, true), "slug");
			go.AddComponent<Rigidbody2D>();
			SlugCommonScript s = go.AddComponent<SlugCommonScript>();
			s.m_speed = 0; s.m_fixed = c_fixed;
			return s;
		}

		[Fact]
		public void L5ShipHoldsItsHeightChasesFiresTakesOnlyPlayerSlugsAndSpinsAway()
		{
			World.fresh();
			EnemyShipScript ship = null; GameObject target = null; GunScript gun = null;
			Engine.run(() =>
			{
				camera();
				PlayerConScript pc = player(20, 0);
				target = pc.gameObject;
				gun = (pc.m_gun = new GameObject("PlayerGun")).AddComponent<GunScript>();
				GameObject go = tagged(box("Ship", "enemy", 0, 2, 2, 1, true), "enemy");
				go.AddComponent<Rigidbody2D>().velocity = new Vector2(0, 3);
				go.AddComponent<Animator>();
				ship = go.AddComponent<EnemyShipScript>();
				ship.m_target = target;
			});
			Engine.frames(20);
			Assert.True(ship.m_body.velocity.x > 5);
			// A free body would have risen 1.2; the ship is put back on its height every step.
			Assert.InRange(ship.transform.position.y, 2f, 2.07f);

			// Ahead of the player by its chosen distance (6 to 9) it fires.
			ship.m_body.velocity = Vector2.zero;
			ship.transform.position = new Vector3(27.5f, 2, 0);
			Engine.frames(1);
			Assert.True(ship.GetComponent<Animator>().GetBool("attack"));

			Engine.run(() => { slug("Default", false); slug("playerSlug", true); });
			Engine.frames(2);
			Assert.Equal(3f, ship.m_hp);
			Engine.run(() => slug("playerSlug", false));
			Engine.frames(2);
			Assert.Equal(2f, ship.m_hp);
			// A slug-tagged object without a bullet script takes 1 too.
			Engine.run(() => Object.DestroyImmediate(slug("playerSlug", false)));
			Engine.frames(2);
			Assert.Equal(1f, ship.m_hp);

			ship.m_hp = 1;
			ship.m_expReward = 5;
			Engine.run(() => slug("playerSlug", false));
			Engine.frames(3);
			Assert.NotEqual(0f, ship.transform.eulerAngles.z);
			// One more slug on the spinning ship gives no more exp.
			Engine.run(() => slug("playerSlug", false));
			Engine.frames(2);
			Assert.Equal(5, gun.m_exp);
			Engine.frames(50);
			Assert.False(ship);
			Assert.Empty(Engine.exceptions);
		}
	}
}
