using System.Globalization;
using System.Linq;
using LeanCloud;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	// M7 test play, M8 submit, M9 search and play, M14 game menus, M18 messages to the owner:
	// from the debug screen, as the start runs them.
	public class SubmitSearchTests
	{
		static AutoMapShowScript map() { return GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>(); }
		static GameObject player() { return GameObject.Find("Player"); }
		static bool shown(string c_menu) { return Engine.objects().Any(o => o.name == c_menu && o.activeInHierarchy); }
		// The debug screen: a new user registers and opens the editor, or the search (Player mode).
		internal static void open(string c_user, string c_button)
		{
			Engine.loadScene("TestMode");
			Engine.frames(5);
			Commands.run("click " + c_user);
			Commands.run("click RegisterButton");
			Commands.run("click " + c_button);
			Engine.frames(30);
		}

		// Picks an item of the palette by its scene index and taps it into the cells (player cell + dx, + dy).
		static void paint(string c_index, params int[] c_cells)
		{
			AutoMapShowScript m = map();
			int res = m.m_resList.FindIndex(o => o && o.GetComponent<DrawableItemScript>().m_resSceneIndex == c_index);
			GameObject bt = Engine.objects().First(o => o.activeInHierarchy && o.GetComponent<ButtonInfoScript>() && o.GetComponent<ButtonInfoScript>().m_buttonID == "tiled" && o.GetComponent<ButtonInfoScript>().m_buttonIndex == res);
			EventSystem.click(bt);
			Engine.frames(11);
			int px = (int)(player().transform.position.x / m.m_tiledWdith), py = (int)(player().transform.position.y / m.m_tiledHeight);
			for (int i = 0; i < c_cells.Length; i += 2)
			{
				Vector3 p = Camera.main.WorldToScreenPoint(new Vector3((px + c_cells[i] + 0.5f) * m.m_tiledWdith, (py + c_cells[i + 1] + 0.5f) * m.m_tiledHeight, 0));
				Commands.run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
			}
		}

		static void play()
		{
			GameObject bt = Engine.objects().First(o => o.activeInHierarchy && o.GetComponent<ButtonInfoScript>() && o.GetComponent<ButtonInfoScript>().m_buttonID == "tool" && o.GetComponent<ButtonInfoScript>().m_buttonIndex == 1);
			EventSystem.click(bt);
			Engine.frames(5);
		}

		// The player is put on each reward of that type in turn (no gravity here), a fixed step each.
		internal static void touch(string c_type)
		{
			foreach (RewardCommonScript r in Engine.objects().Where(o => o.activeInHierarchy && o.GetComponent<RewardCommonScript>() && o.GetComponent<RewardCommonScript>().m_type == c_type).Select(o => o.GetComponent<RewardCommonScript>()).ToArray())
			{
				// Walked into from the left, so the player's outer collider meets it before the inner.
				for (float dx = -0.6f; dx <= 0 && r; dx += 0.1f)
				{
					player().transform.position = r.transform.position + new Vector3(dx, 0, 0);
					Engine.frame();
				}
				Engine.frame();
			}
			Engine.frames(60);
		}

		static int[] coins30()
		{
			int[] c = new int[60];
			for (int i = 0; i < 30; i++) { c[2 * i] = i % 10 - 4; c[2 * i + 1] = i / 10 + 1; }
			return c;
		}

		static string text(string c_name) { return Commands.run("text " + c_name); }

		// sys1 builds a map with a chest and 31 coins, plays it through and submits it.
		internal static void submitMap()
		{
			open("sys1", "MapEditorButton");
			paint("rbox", -1, 0);
			paint("c", coins30());
			play();
			touch("coins");
			touch("rewardBox");
			Commands.run("click SubmitButton");
			Engine.frames(30);
		}

		[Fact]
		public void TestPlayNotesDeathAndSuccessThenSubmitRefusesThenSavesTheMapWithItsNumber()
		{
			string dir = World.fresh();
			Scenes.register();
			open("sys1", "MapEditorButton");
			paint("rbox", -1, 0);
			play();
			Assert.Equal(2, map().m_mode);
			Assert.True(System.IO.File.Exists(dir + "/persistent/user1/map.xml"));
			Assert.Contains("note: The scene must contain at least 1 player, 1 chest (as the game end), and 30 gold coins", Engine.log);
			touch("rewardBox");
			Assert.True(shown("TestSucceedMenu"));
			Commands.run("click SubmitButton");
			Assert.Contains(Engine.log, l => l.StartsWith("note: At least 30 gold coins"));

			// 31 coins: the chest counts now; reaching it with coins left is refused.
			Commands.run("click ToEditModeButton");
			Engine.frames(30);
			Assert.Equal(1, map().m_mode);
			paint("c", coins30());
			play();
			Assert.Equal("note: Collect all the gold coins in the scene and find the treasure chest to submit your scene", Engine.log.Last(l => l.StartsWith("note:")));
			touch("rewardBox");
			Commands.run("click SubmitButton");
			Assert.Contains(Engine.log, l => l.StartsWith("note: In the test you must obtain all the gold coins"));
			Assert.Empty(World.rows("Maps"));

			// Dying in the test shows the test-end menu.
			Commands.run("click ToEditModeButton");
			Engine.frames(30);
			play();
			player().transform.position = new Vector3(5, -2, 0);
			Engine.frames(60);
			Assert.True(shown("TestEndMenu"));
			Commands.run("click ToEditModeButton");
			Engine.frames(30);

			// All coins, then the chest: the map is submitted with its counts and number.
			play();
			touch("coins");
			Assert.Equal(31, GDataClassScript.Instance.m_sceneCoinsCount);
			touch("rewardBox");
			Commands.run("click SubmitButton");
			Engine.frames(30);
			AVObject m = Assert.Single(World.rows("Maps"));
			Assert.Equal(31, m.Get<int>("coinscount"));
			Assert.Equal("sys1", m.Get<string>("userid"));
			Assert.Equal(1, m.Get<int>("mapNumber"));
			Assert.Equal("1", Assert.Single(World.rows("AppInfo")).Get<string>("value"));
			Assert.Equal(m.ObjectId, Assert.Single(World.rows("MapInfo")).Get<string>("mapid"));
			Assert.True(shown("SubmitedMenu"));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void AnotherUserFindsThePlaysItAndTheOwnerIsMessagedWithAPushAtMostOnceAnHour()
		{
			World.fresh();
			Scenes.register();
			submitMap();
			AVInstallation device = new AVInstallation();
			device["mobileUser"] = "sys1";
			device.SaveAsync().Wait();

			// On a device whose language writes decimals with a comma.
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			open("sys2", "PlayerModeButton");
			CultureInfo.CurrentCulture = culture;
			Assert.Equal("Player: abc1", text("SearchInfoTextUser"));
			Assert.Equal("Coins: 31", text("SearchInfoTextA"));
			Assert.True(GameObject.Find("Player"));
			// The only other map: Next says so and shows it again.
			Commands.run("click NextButton");
			Engine.frames(30);
			Assert.Contains("note: Now there seems to be very few online dungeons, so you can design your dungeon first, and take adventures later", Engine.log);
			Assert.Equal("Player: abc1", text("SearchInfoTextUser"));

			Commands.run("click PlayButton");
			Engine.frames(5);
			Assert.Equal(3, map().m_mode);
			Assert.Equal(1, Assert.Single(World.rows("MapInfo")).Get<int>("trycount"));
			AVObject msg = Assert.Single(World.rows("MapItems"));
			Assert.Equal("abc2 has entered your dungeon", msg.Get<string>("str"));
			Assert.Equal("sys1", msg.Get<string>("userid"));

			// The pause menu and its Back.
			Commands.run("click ButtonPause");
			Engine.frames(30);
			Assert.True(shown("GameSysMenu"));
			Commands.run("click BackButton");
			Engine.frames(30);
			Assert.False(shown("GameSysMenu"));

			// Dying twice: two messages, one push (the second falls within the hour).
			for (int i = 0; i < 2; i++)
			{
				player().transform.position = new Vector3(5, -2, 0);
				Engine.frames(200);
				Assert.True(shown("GameOverMenu"));
				Commands.run("click RetryButton");
				Engine.frames(30);
				Assert.Equal(3, map().m_mode);
			}
			// Every row, after each Retry too, carries the played map's Maps row id.
			string mapid = Assert.Single(World.rows("Maps")).ObjectId;
			Assert.All(World.rows("MapItems"), r => Assert.Equal(mapid, r.Get<string>("mapid")));
			AVPush push = Assert.Single(AVPush.SentPushes);
			Assert.Equal("abc2 has lost some gold coins in your dungeon, go pick them up!", push.Alert);
			Assert.Equal(device.ObjectId, Assert.Single(push.Reached).ObjectId);
			Assert.Equal(3, World.rows("MapItems").Count(r => r.Get<string>("type") == "msg"));
			Assert.Equal(3, AVUser.Query.WhereEqualTo("playername", "sys1").FindAsync().Result.Single().Get<int>("msgCount"));

			// Next game searches again; Main menu opens the title.
			Commands.run("click ButtonPause");
			Engine.frames(30);
			Commands.run("click NextGameButton");
			Engine.frames(30);
			Assert.Equal(0, map().m_mode);
			Assert.Equal("Player: abc1", text("SearchInfoTextUser"));
			Commands.run("click PlayButton");
			Commands.run("click ButtonPause");
			Engine.frames(30);
			Commands.run("click MainMenuButton");
			Engine.frames(5);
			Assert.Equal("TilteScene", Engine.loadedLevelName);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void ASearchWithNoMapOfAnotherUserSaysSoOnceAndStopsWaiting()
		{
			World.fresh();
			Scenes.register();
			submitMap();
			open("sys1", "PlayerModeButton");
			Engine.frames(30);
			Assert.Contains("note: Now there seems to be very few online dungeons, so you can design your dungeon first, and take adventures later", Engine.log);
			Assert.Single(Engine.log, "note: Search failed, you can try again later");
			Assert.False(GameObject.Find("SearchWaitIcon"));
			// Next searches again with its ten retries.
			int searches = Engine.log.Count(l => l.StartsWith("pos: "));
			Commands.run("click NextButton");
			Engine.frames(30);
			Assert.Equal(searches + 11, Engine.log.Count(l => l.StartsWith("pos: ")));
			Commands.run("click BackButton");
			Engine.frames(5);
			Assert.Equal("TilteScene", Engine.loadedLevelName);
			Assert.Empty(Engine.exceptions);
		}
	}
}
