/*
 * Drives the title, login, debug and cloud test scenes and checks the game data singleton, logged
 * output and stored user rows. Each test starts from World.fresh(), then opens a scene through the
 * open helper. It sends input as Commands.run strings such as "click" and "type". It reads results
 * back from Engine.log, scene objects and the SceneInfo component that the title and debug screens
 * leave for the map scene.
 */
using System.IO;
using System.Linq;
using LeanCloud;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The title (T1-T4), the login scene (O1), the debug screen (O2) and the cloud test screen (O3).
	public class ScreensTests
	{
		/// <summary>
		/// Scenes.register runs before every load, and the five frames let the scene's start-up
		/// code run before the caller inspects anything; the returned value is whatever
		/// GDataClassScript.Instance holds after those frames.
		/// </summary>
		static GDataClassScript open(string c_scene)
		{
			Scenes.register();
			Engine.loadScene(c_scene);
			Engine.frames(5);
			return GDataClassScript.Instance;
		}

		static SceneLoadConfigScript sceneInfo()
		{
			return GameObject.Find("SceneInfo").GetComponent<SceneLoadConfigScript>();
		}

		/// <summary>
		/// Waits on the continuation so the assignment has run before returning; First throws if no
		/// user row has that playername, which fails the test rather than returning null.
		/// </summary>
		static string nickname(string c_user)
		{
			string name = null;
			AVUser.Query.WhereEqualTo("playername", c_user).FindAsync().ContinueWith(t => name = t.Result.First().Get<string>("nickname")).Wait();
			return name;
		}

		[Fact]
		public void TitleSlidesTheDialogInWithoutANicknameAndDropsItWithOne()
		{
			World.fresh();
			open("TilteScene");
			// With no saved username, the name dialog must sit with its anchored y between 79 and
			// 81 after ten frames in all: five in open and five here.
			Engine.frames(5);
			Assert.InRange(GameObject.Find("NameDialog").GetComponent<RectTransform>().anchoredPosition.y, 79, 81);
			Assert.Null(GameObject.Find("WaitUI"));

			PlayerPrefs.SetString("username", "saved1");
			PlayerPrefs.Save();
			// After "saved1" is saved and the engine is reset, reopening the title must log in
			// from the stored name with no dialog shown.
			Engine.reset();
			GDataClassScript g = open("TilteScene");
			Assert.Equal(1, g.m_logined);
			Assert.Equal("saved1", g.m_username);
			Assert.Null(GameObject.Find("NameDialog"));

			// A logged-in return to the title renames its mask and hides the wait panel.
			open("TilteScene");
			Assert.Null(GameObject.Find("NameDialog"));
			Assert.Null(GameObject.Find("WaitUI"));
			Assert.NotNull(GameObject.Find("UIMask"));
		}

		[Fact]
		public void NicknameIsRefusedEmptyOrUnderSixCharactersAndSixLogsIn()
		{
			World.fresh();
			GDataClassScript g = open("TilteScene");
			// The first click has an empty field and the second a five-character one; the log must
			// hold exactly these two notes in this order, and no login.
			Commands.run("click OKButton");
			Commands.run("type UsernameField abcde");
			Commands.run("click OKButton");
			Assert.Equal(new[] { "note: Nickname cannot be empty", "note: Nickname must be more than 6 characters" }, Engine.log.Where(l => l.StartsWith("note:")));
			Assert.Equal(0, g.m_logined);

			// Six characters is the shortest name accepted here: it is saved to PlayerPrefs,
			// stored as the cloud nickname and enables the start and reward buttons.
			Commands.run("type UsernameField abcdef");
			Commands.run("click OKButton");
			Assert.Equal(1, g.m_logined);
			Assert.Equal("abcdef", PlayerPrefs.GetString("username"));
			Assert.Equal("abcdef", nickname(g.m_curUserID));
			Assert.True(GameObject.Find("StartGameButton").GetComponent<Button>().interactable);
			Assert.True(GameObject.Find("RewardButton").GetComponent<Button>().interactable);
			Assert.Null(GameObject.Find("NameDialog"));
		}

		[Fact]
		public void CancellingTheDialogLogsInAsPlayerNumber()
		{
			World.fresh();
			GDataClassScript g = open("TilteScene");
			Commands.run("click CancelButton");
			Assert.Equal(1, g.m_logined);
			Assert.Equal("Player" + g.m_userNumber, nickname(g.m_curUserID));
			Assert.Null(GameObject.Find("NameDialog"));
		}

		[Fact]
		public void TitleMenuOpensTheMapInItsModeTheNoteAndTheAddresses()
		{
			World.fresh();
			GDataClassScript g = open("TilteScene");
			Commands.run("click Note");
			Assert.NotNull(GameObject.Find("UserNote"));
			Commands.run("click CloseButton");
			Assert.Null(GameObject.Find("UserNote"));
			Commands.run("click UpdateButton");
			Commands.run("click ShareButton");
			// Both link buttons are counted together, so two OpenURL lines matching either URL
			// pass the check.
			Assert.Equal(2, Engine.log.Count(l => l == "OpenURL: " + g.m_updateUrl || l == "OpenURL: " + g.m_marketingUrl));

			string[] buttons = { "StartGameButton", "RewardButton", "EditMapButton" };
			string[] commands = { "searchMode", "rewardMode", "editMode" };
			// Index i pairs each button with the command and map mode it should produce; for
			// example, RewardButton gives "rewardMode" and mode 4.
			int[] modes = { 0, 4, 1 };
			for (int i = 0; i < buttons.Length; i++)
			{
				open("TilteScene");
				Commands.run("click " + buttons[i]);
				Engine.frames(2);
				Assert.Equal("maptest", Engine.loadedLevelName);
				Assert.Equal(commands[i], sceneInfo().m_command);
				Assert.Equal(modes[i], GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_mode);
			}

			// With no SceneInfo the map opens on its default settings: the editor.
			open("TilteScene");
			// SceneInfo is destroyed inside Engine.run before the click, so the map must fall back
			// to mode 1 without recording any exception.
			Engine.run(() => Object.DestroyImmediate(GameObject.Find("SceneInfo")));
			Commands.run("click StartGameButton");
			Engine.frames(2);
			Assert.Equal("maptest", Engine.loadedLevelName);
			Assert.Equal(1, GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_mode);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void LoginSceneLogsInOnStart()
		{
			World.fresh();
			GDataClassScript g = null;
			Engine.run(() => { g = GDataClassScript.Instance; g.register(); });
			// Clearing m_logined after register and before the load means a 1 afterwards can only
			// come from the login scene's start.
			g.m_logined = 0;
			open("LoginScene");
			Assert.Equal(1, g.m_logined);
		}

		[Fact]
		public void DebugUsersLogInWithTheirOwnFoldersAndOpenTheMap()
		{
			World.fresh();
			GDataClassScript g = open("TestMode");
			string folder = null;
			// For each debug user i, the user's button alone leaves m_logined at 0; RegisterButton
			// then logs in with nickname "abc"+i and folder persistentDataPath/user{i}/, which
			// must exist, so i = 3 gives user3.
			for (int i = 1; i <= 6; i++)
			{
				g.m_logined = 0;
				Commands.run("click sys" + i);
				Assert.Equal(0, g.m_logined);
				Commands.run("click RegisterButton");
				Assert.Equal(1, g.m_logined);
				Assert.Equal("abc" + i, nickname("sys" + i));
				folder = Application.persistentDataPath + "/user" + i + "/";
				Assert.Equal(folder, sceneInfo().m_mapFolder);
				Assert.True(Directory.Exists(folder));
			}
			// The loop must log exactly six "Login failed" notes in all.
			Assert.Equal(6, Engine.log.Count(l => l == "note: Login failed"));

			// After the loop, folder still holds the sixth user's path, and the map opened from
			// MapEditorButton must use it.
			g.m_logined = 0;
			Commands.run("click LoginButton");
			Assert.Equal(1, g.m_logined);
			Commands.run("click MapEditorButton");
			Engine.frames(2);
			AutoMapShowScript map = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
			Assert.Equal("editorMode", sceneInfo().m_command);
			Assert.Equal(1, map.m_mode);
			Assert.Equal(folder, map.m_folder);

			open("TestMode");
			Commands.run("click PlayerModeButton");
			Engine.frames(2);
			Assert.Equal("searchMode", sceneInfo().m_command);
			Assert.Equal(0, GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_mode);

			// With no SceneInfo the map still opens, on its default settings.
			open("TestMode");
			Engine.run(() => Object.DestroyImmediate(GameObject.Find("SceneInfo")));
			Commands.run("click MapEditorButton");
			Engine.frames(2);
			Assert.Equal("maptest", Engine.loadedLevelName);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void CloudTestSignsUpTwoUsersAndReadsBackTheSavedItem()
		{
			World.fresh();
			open("CloudTest");
			// The two register commands must leave exactly two _User rows; after "longin" the
			// current user is "abc1", and "item: 123" is logged once.
			Commands.run("gui register");
			Commands.run("gui register");
			Commands.run("gui longin");
			Assert.Contains("user save: " + AVUser.CurrentUser.ObjectId, Engine.log);
			Assert.Equal("abc1", AVUser.CurrentUser.Username);
			Assert.Single(Engine.log, l => l == "item: 123");
			Assert.Empty(Engine.exceptions);
			Assert.Equal(2, World.rows("_User").Length);
		}
	}
}
