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
		static AVObject[] rows(string c_class) { return new AVQuery<AVObject>(c_class).FindAsync().Result.ToArray(); }

		// The debug screen: the user logs in (registered on first use) and opens the editor.
		static void openEditor(string c_user)
		{
			Engine.loadScene("TestMode");
			Engine.frames(5);
			Commands.run("click " + c_user);
			if (GDataClassScript.Instance.m_logined == 0 || GDataClassScript.Instance.m_curUserID != c_user) Commands.run("click RegisterButton");
			Commands.run("click MapEditorButton");
			Engine.frames(5);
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

		// The player walks onto each object with that tag's reward type, one fixed step each.
		static void touch(string c_type)
		{
			foreach (RewardCommonScript r in Engine.objects().Where(o => o.activeInHierarchy && o.GetComponent<RewardCommonScript>() && o.GetComponent<RewardCommonScript>().m_type == c_type).Select(o => o.GetComponent<RewardCommonScript>()).ToArray())
			{
				player().transform.position = r.transform.position;
				Engine.frames(2);
			}
			Engine.frames(60);
		}

		static int[] coins30()
		{
			int[] c = new int[60];
			for (int i = 0; i < 30; i++) { c[2 * i] = i % 10 - 4; c[2 * i + 1] = i / 10 + 1; }
			return c;
		}

		[Fact]
		public void TestPlayNotesDeathAndSuccessThenSubmitRefusesThenSavesTheMapWithItsNumber()
		{
			World.fresh();
			Scenes.register();
			openEditor("sys1");
			paint("rbox", -1, 0);
			play();
			Assert.Equal(2, map().m_mode);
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
			Assert.Empty(rows("Maps"));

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
			AVObject m = Assert.Single(rows("Maps"));
			Assert.Equal(31, m.Get<int>("coinscount"));
			Assert.Equal("sys1", m.Get<string>("userid"));
			Assert.Equal(1, m.Get<int>("mapNumber"));
			Assert.Equal("1", Assert.Single(rows("AppInfo")).Get<string>("value"));
			Assert.Equal(m.ObjectId, Assert.Single(rows("MapInfo")).Get<string>("mapid"));
			Assert.True(shown("SubmitedMenu"));
			Assert.Empty(Engine.exceptions);
		}
	}
}
