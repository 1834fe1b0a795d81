using System.Linq;
using LeanCloud;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Playing a map made in the editor: the play tool button enters test play (mode 2).
	public class PlayTests
	{
		static PlayerScript testPlay()
		{
			World.fresh();
			Scenes.register();
			Engine.loadScene("maptest");
			Engine.frames(5);
			Commands.run("click UIButton(Clone) 1");
			Engine.frames(2);
			return GameObject.Find("Player").GetComponent<PlayerScript>();
		}

		[Fact]
		public void KeysAndButtonsMoveJumpAndAttack()
		{
			PlayerScript p = testPlay();
			float x = p.transform.position.x;
			Commands.run("key D 10");
			Assert.True(p.transform.position.x > x + 1);
			Assert.True(p.transform.localScale.x > 0);
			// ButtonL is held: its EventTrigger entries are wired by relinkUI.
			x = p.transform.position.x;
			Commands.run("hold ButtonL 10");
			Assert.True(p.transform.position.x < x - 1);
			Assert.True(p.transform.localScale.x < 0);

			Commands.run("click ButtonA");
			Assert.Equal(1, p.jumping);
			Assert.Equal(1, p.m_jumpCount);
			p.m_body.velocity = new Vector2(0, 1);
			Commands.run("key O 3");
			Assert.Equal(1, p.m_jumpCount);
			Assert.Equal(7, p.m_body.velocity.y);
			p.m_body.velocity = new Vector2(0, -50);
			Engine.frame();
			Assert.Equal(-13, p.m_body.velocity.y);

			Commands.run("key I 1");
			Assert.Equal(3, p.m_b_ani.GetInteger("status"));
			Assert.True(p.attactT > 50);

			// A ladder's trigger messages: no gravity on it, Start's 6 again once off it.
			GameObject ladder = new GameObject("Ladder");
			ladder.tag = "ladder";
			Collider2D rungs = ladder.AddComponent<BoxCollider2D>();
			p.recvTriggerEnter2D(rungs);
			Assert.Equal(0, p.m_body.gravityScale);
			p.recvTriggerExit2D(rungs);
			Assert.Equal(6, p.m_body.gravityScale);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void WalkingIntoTheCoinCountsItAndShowsIt()
		{
			testPlay();
			GDataClassScript g = GDataClassScript.Instance;
			Commands.run("key D 70");
			Assert.Equal(1, g.m_sceneCoinsCount);
			Assert.Equal(10, g.m_sceneScoreCount);
			Assert.Equal("1/1", Commands.run("text CoinsText"));
			Assert.Null(GameObject.Find("resreward7(Clone)"));
			Assert.Empty(Engine.exceptions);
		}

		static GameObject put(string c_path, Vector3 c_at)
		{
			GameObject go = (GameObject)Object.Instantiate(Resources.Load(c_path), c_at, Quaternion.identity);
			Engine.frames(2);
			return go;
		}

		// Clothes, a sword and a save point placed onto the player; the sword then hits the first
		// thing ahead, a gun fires slugs.
		[Fact]
		public void PickupsAreWornAndWeaponsAttack()
		{
			PlayerScript p = testPlay();
			Vector3 at = p.transform.position;
			put("item/clothes/ClothesB", at);
			Assert.Equal("ClothesB", p.m_aniScript.m_b_res);
			Assert.Equal("item/clothes/ClothesB", p.m_itemB);

			// Beside the centre, so it meets one of the player's two colliders, not both at once.
			GameObject sword = put("item/weapon/SwordA", at + new Vector3(0.7f, 0, 0));
			Assert.Equal("PlayerSword", sword.name);
			Assert.Same(p.m_swordBase.transform, sword.transform.parent);
			Assert.Equal("slug", sword.tag);
			Assert.Equal(3, p.m_hp);
			GameObject shield = put("item/weapon/ShieldA", at + new Vector3(0.7f, 0, 0));
			Assert.Same(shield, p.m_shield);
			Assert.Same(p.m_shieldBase.transform, shield.transform.parent);

			GameObject target = new GameObject("Target");
			target.layer = LayerMask.NameToLayer("box");
			target.transform.position = at + new Vector3(2, 0, 0);
			target.AddComponent<BoxCollider2D>();
			ItemCommonScript item = target.AddComponent<ItemCommonScript>();
			Commands.run("key I 1");
			Assert.Equal(1, item.m_hp);
			// Held, the sword strikes again only once its attack timer has run out.
			Commands.run("key I 5");
			Assert.Equal(1, item.m_hp);

			put("item/SavePoint", p.transform.position);
			Assert.Equal("Press A to save", Commands.run("text UINoteLabel"));
			Commands.run("click ButtonA");
			Assert.Equal("Saved", Commands.run("text UINoteLabel"));
			Assert.Equal("item/weapon/SwordA", PlayerPrefs.GetString("itemSword"));
			Assert.Equal("item/clothes/ClothesB", PlayerPrefs.GetString("itemB"));

			p.m_gun = put("item/weapon/GunA", p.transform.position);
			Commands.run("key I 1");
			Assert.Equal(1, p.m_attackCount);
			Assert.NotNull(GameObject.Find("SlugA"));

			// Opened again, the map's player loads the save: the clothes, sword and shield are worn.
			Engine.loadScene("maptest");
			Engine.frames(5);
			p = GameObject.Find("Player").GetComponent<PlayerScript>();
			Assert.Equal("ClothesB", p.m_aniScript.m_b_res);
			Assert.Equal("PlayerSword", p.m_gun.name);
			Assert.Same(p.m_swordBase.transform, p.m_gun.transform.parent);
			Assert.Same(p.m_shieldBase.transform, p.m_shield.transform.parent);
			Assert.Empty(Engine.exceptions);
		}

		static AutoMapShowScript map() { return GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>(); }

		[Fact]
		public void AHitTakesHpOnceAndFallingBelowTheMapEndsTestPlay()
		{
			PlayerScript p = testPlay();
			put("item/slug/SlugA", p.transform.position);
			put("item/slug/SlugA", p.transform.position);
			Assert.Equal(2, p.m_hp);
			Assert.Equal("2", Commands.run("text PlayerHPText"));
			Assert.Equal(LayerMask.NameToLayer("superPlayer"), p.gameObject.layer);
			Assert.Equal(new Color(1, 0, 0, 1), p.GetComponent<SpriteRenderer>().material.color);
			Engine.frames(100);
			Assert.Equal(LayerMask.NameToLayer("player"), p.gameObject.layer);

			p.transform.position = new Vector3(p.transform.position.x, -1, 0);
			Engine.frames(100);
			Assert.Equal(0, p.m_hp);
			Assert.True(map().m_testModeEndUI.activeSelf);
			Assert.Empty(World.rows("MapItems"));
			Assert.Empty(Engine.exceptions);
		}

		// Game mode on another user's map: a hit drops the scene coins as a bag, death messages
		// the owner and shows the game-over menu.
		[Fact]
		public void InGameModeAHitDropsACoinBagAndDeathMessagesTheOwner()
		{
			testPlay();
			AutoMapShowScript m = map();
			Engine.run(() => { m.m_userid = "owner"; m.m_mapid = "map1"; m.gotoGameMode(); });
			Engine.frames(2);
			PlayerScript p = GameObject.Find("Player").GetComponent<PlayerScript>();
			Commands.run("key D 70");
			Assert.Equal(1, GDataClassScript.Instance.m_sceneCoinsCount);

			Vector3 at = p.transform.position;
			put("item/slug/SlugA", at);
			AVObject bag = World.rows("MapItems").Single();
			Assert.Equal("coinsBag", bag.Get<string>("type"));
			Assert.Equal("1", bag.Get<string>("str"));
			Assert.Equal("map1", bag.Get<string>("mapid"));
			Assert.Equal((int)(at.x / m.m_tiledWdith), bag.Get<int>("x"));
			Assert.True(GDataClassScript.Instance.m_coinsBagPuted);
			Engine.frames(10);
			Assert.Equal("0/1", Commands.run("text CoinsText"));

			Engine.frames(100);
			p.transform.position = new Vector3(at.x, -1, 0);
			Engine.frames(250);
			Assert.Null(GameObject.Find("Player"));
			Assert.Contains(World.rows("MapItems"), r => r.Get<string>("type") == "msg" && r.Get<string>("str").Contains("lost some gold coins"));
			Assert.True(m.m_gameGameEndUI.activeSelf);
			Assert.Empty(Engine.exceptions);
		}

		// Another user's map in game mode: rows as the search (M9) leaves them, then the player
		// picks a coin and reaches the reward box.
		[Fact]
		public void TheRewardBoxBanksTheCoinsAndTakesATenthOfTheOwners()
		{
			testPlay();
			AVUser owner = new AVUser();
			owner.Username = "owner";
			owner.Password = "pw";
			owner["playername"] = "owner";
			owner["coins"] = 100;
			owner.SignUpAsync().Wait();
			AVObject info = new AVObject("MapInfo");
			info["mapid"] = "map1";
			info["successcount"] = 0;
			info.SaveAsync().Wait();
			AutoMapShowScript m = map();
			Commands.run("key D 70");
			Engine.run(() => { m.m_userid = "owner"; m.m_mapid = "map1"; m.m_infoObj = info; m.gotoGameMode(); });
			Engine.frames(2);
			PlayerScript p = GameObject.Find("Player").GetComponent<PlayerScript>();
			Commands.run("key D 70");
			GDataClassScript g = GDataClassScript.Instance;
			int sounds = g.m_levelSuccessSound.played;

			put("item/RewardBoxA", p.transform.position);
			Engine.frames(60);
			Assert.Equal(1, g.m_gemsCount);
			Assert.Equal(10, g.m_scoreCount);
			Assert.Equal(1 + 10, g.m_coinsCount);
			Assert.Equal(90, World.rows("_User").Single(u => u.Get<string>("playername") == "owner").Get<long>("coins"));
			Assert.Equal(1, World.rows("MapInfo").Single().Get<int>("successcount"));
			Assert.Equal(sounds + 1, g.m_levelSuccessSound.played);
			Assert.True(m.m_gameModeSucceedUI.activeSelf);
			Assert.Empty(Engine.exceptions);
		}

		// sys2 plays sys1's downloaded map and is hit holding its 31 coins, one cell right of the
		// start; sys1's Reward on the title then shows that bag, and taking it banks its coins.
		[Fact]
		public void RewardModeShowsTheCoinBagsAndTakingOneBanksItsCoins()
		{
			World.fresh();
			Scenes.register();
			SubmitSearchTests.submitMap();
			SubmitSearchTests.open("sys2", "PlayerModeButton");
			Commands.run("click PlayButton");
			Engine.frames(5);
			Transform p = GameObject.Find("Player").transform;
			Vector3 start = p.position;
			SubmitSearchTests.touch("coins");
			p.position = start + new Vector3(map().m_tiledWdith, 0, 0);
			put("item/slug/SlugA", p.position);

			Engine.loadScene("TestMode");
			Engine.frames(5);
			Commands.run("click sys1");
			Commands.run("click LoginButton");
			Engine.loadScene("TilteScene");
			Engine.frames(5);
			Commands.run("click RewardButton");
			Engine.frames(5);
			Assert.Equal(4, map().m_mode);
			Assert.NotNull(GameObject.Find("coinsBag(Clone)"));
			Commands.run("key D 30");
			Assert.Equal(31, GDataClassScript.Instance.m_coinsCount);
			Assert.Equal(31, World.rows("_User").Single(u => u.Get<string>("playername") == "sys1").Get<long>("coins"));
			Assert.Null(GameObject.Find("coinsBag(Clone)"));
			Assert.DoesNotContain(World.rows("MapItems"), r => r.Get<string>("type") == "coinsBag");
			Assert.Empty(Engine.exceptions);
		}

		class Touches : MonoBehaviour
		{
			public int m_count;
			void OnCollisionEnter2D(Collision2D c_other) { m_count++; }
		}

		// K over one-way ground: the player's colliders stop colliding with it, other ground not.
		[Fact]
		public void KDropsThroughOneWayGroundOnly()
		{
			PlayerScript p = testPlay();
			Touches[] grounds = new Touches[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject go = new GameObject("Ground" + i);
				go.layer = LayerMask.NameToLayer(i == 0 ? "owground" : "ground");
				go.transform.position = p.transform.position + new Vector3(i * 0.4f, -1, 0);
				OWGroundScript ow = i == 0 ? go.AddComponent<OWGroundScript>() : null;
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				if (ow) ow.m_ground = box;
				grounds[i] = go.AddComponent<Touches>();
			}
			Commands.run("key K 1");
			p.transform.position += new Vector3(0, -0.5f, 0);
			Engine.frames(2);
			Assert.Equal(0, grounds[0].m_count);
			Assert.Equal(1, grounds[1].m_count);
		}
	}
}
