/*
 * Drives the map editor through its scenes, buttons, taps and drags, then checks the cell layers,
 * item counts, camera and saved data that result. Each test starts from a fresh world. It either
 * loads the editor scene directly through open or enters it from the title through fromTitle, then
 * acts only through simulated input plus a few direct writes to the layer arrays. The helpers read
 * the editor's state back: player finds the cell that most geometry is measured from, lid turns a
 * cell's resource index into its catalog id, and assertDefault checks the whole default map. Taps
 * and clicks run frames so the editor has handled each one before the next assertion.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	public class EditorTests
	{
		/// <summary>
		/// Loads the editor scene straight, without the title, and runs five frames so its start-up
		/// has built the map before the component is returned.
		/// </summary>
		static AutoMapShowScript open()
		{
			World.fresh();
			Scenes.register();
			Engine.loadScene("maptest");
			Engine.frames(5);
			return GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
		}

		// The active button of the editor's bars with this id (and index).
		internal static GameObject button(string c_id, int c_index = -1)
		{
			// Every object is scanned because many buttons share names. Only active ones count, so
			// a hidden bar's buttons are never returned. A negative c_index, the default, matches
			// any index and yields the first match.
			foreach (GameObject o in Engine.objects())
				if (o.GetComponent<ButtonInfoScript>() is ButtonInfoScript b && o.activeInHierarchy && b.m_buttonID == c_id && (c_index < 0 || b.m_buttonIndex == c_index)) return b.gameObject;
			return null;
		}

		// Screen point of the centre of map cell (x, y).
		static string tap(AutoMapShowScript c_map, int c_x, int c_y)
		{
			// Cells are 1.28 world units on a side here, so cell (2, 3) is centred at (3.2, 4.48).
			// The world point is projected with the main camera and truncated to whole pixels for
			// the tap command.
			Vector3 p = Camera.main.WorldToScreenPoint(new Vector3((c_x + 0.5f) * 1.28f, (c_y + 0.5f) * 1.28f, 0));
			return Commands.run("tap " + (int)p.x + " " + (int)p.y);
		}

		static void click(GameObject c_go)
		{
			EventSystem.click(c_go);
			// Eleven frames follow every click so its effects have settled before the caller
			// inspects state.
			Engine.frames(11);
		}

		// The cell of the player in the default map: the room runs 19 cells right and 4 up from
		// one cell left of it.
		static int[] player(AutoMapShowScript c_map)
		{
			// Returns the first cell, column by column, whose layer-3 entry is resource index 0.
			// It returns null when there is none, as after the player has been erased.
			for (int x = 0; x < c_map.m_width; x++)
				for (int y = 0; y < c_map.m_height; y++)
					if (c_map.m_layerArray[3, x, y] == 0) return new int[] { x, y };
			return null;
		}

		// The active object of that name whose ButtonInfoScript says c_id, or whose item is c_lid.
		static GameObject find(string c_name, string c_id, string c_lid = null)
		{
			foreach (GameObject o in Engine.objects())
			{
				ButtonInfoScript b = o.GetComponent<ButtonInfoScript>();
				if (o.name == c_name && o.activeInHierarchy && b != null && (c_lid == null ? b.m_buttonID == c_id : b.m_obj && b.m_obj.GetComponent<DrawableItemScript>().m_lid == c_lid)) return o;
			}
			return null;
		}

		// The editor opened from the title as a user does (EditMapButton, editMode).
		static AutoMapShowScript fromTitle()
		{
			Engine.loadScene("TilteScene");
			Engine.frames(5);
			Commands.run("click EditMapButton");
			Engine.frames(5);
			return GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
		}

		/// <summary>
		/// A cell whose index yields no DrawableItemScript reads as "", which the tests compare
		/// against to mean nothing is there.
		/// </summary>
		static string lid(AutoMapShowScript c_map, int c_l, int c_x, int c_y)
		{
			DrawableItemScript d = c_map.getResInfoByIndex(c_map.m_layerArray[c_l, c_x, c_y]);
			return d ? d.m_lid : "";
		}

		// The default map: ground, the 19x4 room with the player, grass and a coin, lava rows 0-4.
		static void assertDefault(AutoMapShowScript c_map)
		{
			// Everything is measured from the player cell p.
			int[] p = player(c_map);
			Assert.Equal(1, c_map.getItemCountinScene("player"));
			Assert.Equal(1, c_map.getItemCountinScene("c"));
			Assert.Equal("lgr1", lid(c_map, 3, p[0] + 5, p[1]));
			Assert.Equal("lggr1", lid(c_map, 4, p[0] + 5, p[1]));
			// The interior runs from one column left of the player to seventeen right and four
			// rows up, and must be empty on layer 3. The condition groups as (x differs from both
			// p[0] and p[0]+5) or (y is not the player's row), so only those two cells on the
			// bottom row are skipped.
			for (int x = p[0] - 1; x < p[0] + 18; x++)
				for (int y = p[1]; y < p[1] + 4; y++)
					if (x != p[0] && x != p[0] + 5 || y != p[1]) Assert.Equal("", lid(c_map, 3, x, y));
			// Ground bounds the room at two cells left of the player on its row and at the far
			// corner, eighteen right and three up.
			Assert.Equal("lgg1", lid(c_map, 3, p[0] - 2, p[1]));
			Assert.Equal("lgg1", lid(c_map, 3, p[0] + 18, p[1] + 3));
			// Layer 4 holds "lge10" across the full width in rows 0 to 4.
			for (int x = 0; x < c_map.m_width; x++)
				for (int y = 0; y < 5; y++) Assert.Equal("lge10", lid(c_map, 4, x, y));
			// The cell just above the top interior row at p[0]+5 is ground as well, and the player
			// cell must have a built object, not only an index.
			Assert.Equal("lgg1", lid(c_map, 3, p[0] + 5, p[1] + 4));
			Assert.NotNull(c_map.m_layerObjs[3, p[0], p[1]]);
		}

		[Fact]
		public void OpeningTheEditorWithNoMapFileMakesTheDefaultMapAndShowsTheBars()
		{
			World.fresh();
			Scenes.register();
			// World.fresh leaves no saved map, so entering from the title must generate the
			// default map.
			AutoMapShowScript map = fromTitle();
			Assert.Equal(1, map.m_mode);
			assertDefault(map);
			// Each bar button must exist and be active.
			foreach (string id in new string[] { "tool", "save", "tiled", "zoomAdd", "zoomSubtract" })
				Assert.NotNull(button(id));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TapsDrawWithThePenSizeEraseZoomAndDragPans()
		{
			AutoMapShowScript map = open();
			int[] p = player(map);
			// A cell inside the room, nine right of and two above the player, so the drawing lands
			// on empty cells.
			int x = p[0] + 9, y = p[1] + 2;
			// Pen bar index 1 draws "lgg1", and at pen size 1 only the tapped cell is filled.
			click(button("tiled", 1));
			tap(map, x, y);
			Assert.Equal("lgg1", lid(map, 3, x, y));
			Assert.NotNull(map.m_layerObjs[3, x, y]);
			Assert.Equal("", lid(map, 3, x + 1, y));
			click(button("penSizeAdd"));
			click(button("penSizeAdd"));
			// After two presses the pen size reads 3.
			Assert.Equal(3, map.m_penSize);
			tap(map, x + 4, y - 1);
			// Size 3 is centred on the tapped cell. A tap at (x+4, y-1) fills columns x+3 to x+5
			// and rows y-2 to y, while columns x+2 and x+6 stay empty.
			for (int i = x + 2; i <= x + 6; i++)
				for (int j = y - 2; j <= y; j++)
					Assert.Equal(i >= x + 3 && i <= x + 5 && j >= y - 2 ? "lgg1" : "", lid(map, 3, i, j));
			// Tool 0 is the eraser, and the same size button now changes m_eraserSize, which is 2
			// after one press.
			click(button("tool", 0));
			click(button("penSizeAdd"));
			Assert.Equal(2, map.m_eraserSize);
			// A size-2 erase is not centred: from the tapped cell it takes one column right and
			// one row up. So (x+4, y-1) and (x+5, y) are cleared, while (x+3, y) and (x+5, y-2)
			// keep their ground.
			tap(map, x + 4, y - 1);
			Assert.Equal("", lid(map, 3, x + 4, y - 1));
			Assert.Equal("", lid(map, 3, x + 5, y));
			Assert.Equal("lgg1", lid(map, 3, x + 3, y));
			Assert.Equal("lgg1", lid(map, 3, x + 5, y - 2));
			// zoomAdd sets the orthographic size to 7, and one scroll step down brings it to 6.
			click(button("zoomAdd"));
			Assert.Equal(7, Camera.main.orthographicSize);
			Input.scroll(-1);
			Engine.frames(2);
			Assert.Equal(6, Camera.main.orthographicSize);
			Vector3 c = Camera.main.transform.position;
			// Dragging left and down moves the camera right by over a unit and up by over half a
			// unit.
			Commands.run("drag 600 300 500 250");
			Assert.True(Camera.main.transform.position.x > c.x + 1 && Camera.main.transform.position.y > c.y + 0.5f);
			// Two long drags right and up push toward the map's left edge. At size 6 with the 16:9
			// factor the half-width is 6 × 16 / 9 ≈ 10.67, so the check shows the view's left side
			// stays at x ≥ 0 to within 0.01.
			Commands.run("drag 100 100 1200 700");
			Commands.run("drag 100 100 1200 700");
			Assert.True(Camera.main.transform.position.x - 6 * 16 / 9f >= -0.01f);
		}

		[Fact]
		public void SavedMapOpensAgainWithTheSameCellsItemsAndConfig()
		{
			World.fresh();
			Scenes.register();
			AutoMapShowScript map = fromTitle();
			int[] p = player(map);
			ResManagerScript res = map.GetComponent<ResManagerScript>();
			// "lge7" is added to the resources and to the pen bar before the tap. The angle click
			// then rotates the tapped cell, and the last assertion expects this item at the end of
			// m_curResList.
			map.addtoMenu(map.addToRes(res.makeObjectByLid("lge7")));
			tap(map, p[0] + 9, p[1]);
			click(button("angle"));
			click(button("tool", 0));
			// Erasing a ground cell above the room gives the saved map a change from the default.
			tap(map, p[0] - 3, p[1] + 6);
			click(button("save"));
			// All five layers over the 100 by 50 grid are snapshotted after saving and compared
			// cell by cell with the map reopened from the title.
			string[,,] before = new string[5, 100, 50];
			for (int l = 0; l < 5; l++)
				for (int x = 0; x < 100; x++)
					for (int y = 0; y < 50; y++) before[l, x, y] = lid(map, l, x, y);
			// The test leaves through the system menu to the title and opens the editor again,
			// which must now load the saved file rather than make the default map.
			Commands.run("click EditorModeSysMenusButton");
			Engine.frames(30);
			Commands.run("click MainMenuButton");
			Engine.frames(3);
			map = fromTitle();
			for (int l = 0; l < 5; l++)
				for (int x = 0; x < 100; x++)
					for (int y = 0; y < 50; y++) Assert.Equal(before[l, x, y], lid(map, l, x, y));
			Assert.Equal("", lid(map, 3, p[0] - 3, p[1] + 6));
			// The angle is kept as the string "90" in the cell config and is applied to the
			// rebuilt object's z rotation, to within one degree.
			Assert.Equal("90", map.configGet(3, p[0] + 9, p[1], "angle"));
			Assert.Equal(90, map.m_layerObjs[3, p[0] + 9, p[1]].transform.eulerAngles.z, 1);
			Assert.Equal("lge7", map.getResInfoByIndex(map.m_curResList[map.m_curResList.Count - 1]).m_lid);
		}

		[Fact]
		public void ResetMapButtonMakesTheDefaultMapAgain()
		{
			AutoMapShowScript map = open();
			int[] p = player(map);
			// The test draws with pen index 7, erases the player, then picks "lgg10" from the
			// groundAndBox page. After these steps the scene counts two "c" items and no player.
			click(button("tiled", 7));
			tap(map, p[0] + 10, p[1] + 1);
			click(button("tool", 0));
			tap(map, p[0], p[1]);
			click(button("tool", 2));
			click(find("TableViewCell(Clone)", "groundAndBox"));
			click(find("ResButton(Clone)", null, "lgg10"));
			Assert.Equal(2, map.getItemCountinScene("c"));
			Assert.Equal(0, map.getItemCountinScene("player"));
			Commands.run("click EditorModeSysMenusButton");
			Engine.frames(30);
			// The reset rebuilds the default map on the same editor component, without loading a
			// scene.
			Commands.run("click ResetMapButton");
			assertDefault(map);
			Assert.Equal(1, map.m_mode);
			// The pen, a palette item past the rebuilt list before, is its first item again: two taps
			// on the ground beside the room, which the reset made anew elsewhere, put it there.
			p = player(map);
			tap(map, p[0] - 2, p[1]);
			tap(map, p[0] - 2, p[1]);
			Assert.Equal("lgp1", lid(map, 3, p[0] - 2, p[1]));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void ToolMenuKeepsRotateDirectionTimerAndSpeedInTheCellConfig()
		{
			AutoMapShowScript map = open();
			int[] p = player(map);
			int x = p[0] + 9, y = p[1];
			ResManagerScript res = map.GetComponent<ResManagerScript>();
			map.addtoMenu(map.addToRes(res.makeObjectByLid("lge7")));
			tap(map, x, y);
			// One angle click stores "90", and two timer clicks leave timerMode at "2".
			click(button("angle"));
			click(button("timer"));
			click(button("timer"));
			// The platform with a timer too: a direction click redraws its arrow and timer marker.
			GameObject mg = res.makeObjectByLid("lgg5");
			// m_canTimer is set on the catalog copy before it enters the resources, so the
			// platform drawn from it accepts a timer.
			mg.GetComponent<DrawableItemScript>().m_canTimer = 1;
			map.addtoMenu(map.addToRes(mg));
			tap(map, x + 2, y + 2);
			// One direction click stores "1" and one speed click stores "1.5" in that cell's
			// config. Exactly one NoteArrow sprite must remain under the platform afterwards.
			click(button("direction"));
			click(button("speed"));
			Assert.Equal(1, System.Linq.Enumerable.Count(map.m_layerObjs[3, x + 2, y + 2].GetComponentsInChildren<SpriteRenderer>(), r => r.name == "NoteArrow(Clone)"));
			Assert.Equal("90", map.configGet(3, x, y, "angle"));
			Assert.Equal("2", map.configGet(3, x, y, "timerMode"));
			Assert.Equal("1", map.configGet(3, x + 2, y + 2, "direction"));
			Assert.Equal("1.5", map.configGet(3, x + 2, y + 2, "speedScale"));
			// drawn again from the config
			map.setUse(3, x, y, 3);
			map.updateObjArray();
			DrawableItemScript t = map.m_layerObjs[3, x, y].GetComponent<DrawableItemScript>();
			DrawableItemScript m = map.m_layerObjs[3, x + 2, y + 2].GetComponent<DrawableItemScript>();
			Assert.Equal(90, t.transform.eulerAngles.z, 1);
			Assert.Equal(2, t.m_timerMode);
			Assert.Equal(1, m.m_direction);
			Assert.Equal(1.5f, m.m_speedScale);
		}

		[Fact]
		public void PaletteBuysALockedItemAndPicksAFreeOneIntoThePenBar()
		{
			AutoMapShowScript map = open();
			GDataClassScript g = GDataClassScript.Instance;
			// Logging in creates the buyer's _User row, which the purchase later updates.
			Engine.run(() => { g.m_curUserID = "buyer1"; g.m_username = "buyer1"; g.loginOrRegister(); });
			// Three gems are too few for "lgg5".
			g.m_gemsCount = 3;
			click(button("tool", 2));
			// Every palette page must open and show at least one drawable ResButton.
			foreach (string page in new string[] { "common", "traverse", "enemy", "image", "groundAndBox" })
			{
				click(find("TableViewCell(Clone)", page));
				Assert.NotNull(find("ResButton(Clone)", "tiled"));
			}
			Assert.Empty(Engine.exceptions);
			// A priced button opens the item dialog with the insufficient-gems text when gems fall
			// short.
			click(find("ResButtonPrice(Clone)", null, "lgg5"));
			Engine.frames(30);
			Assert.True(map.m_ItemShowUI.activeSelf);
			Assert.StartsWith("Your gems are not sufficient", map.m_ItemShowUI.GetComponent<CommonMenusScript>().m_text);
			click(map.m_ItemShowUI.transform.Find("BackButton").gameObject);
			Engine.frames(30);
			// With seven gems the buy dialog opens, and buying leaves two, a price of five. The
			// new count must reach the HUD, the local item count, a single items row and the
			// buyer's _User row.
			g.m_gemsCount = 7;
			click(find("ResButtonPrice(Clone)", null, "lgg5"));
			Engine.frames(30);
			Assert.True(map.m_gameModeBuyUI.activeSelf);
			click(map.m_gameModeBuyUI.transform.Find("BuyButton").gameObject);
			Assert.Equal(2, g.m_gemsCount);
			Assert.Equal("2", Commands.run("text GemsText"));
			Assert.Equal(1, g.getItemCount("lgg5"));
			int rows = System.Linq.Enumerable.Count(World.rows("items"), r => r.Get<string>("itemid") == "lgg5");
			int gems = System.Linq.Enumerable.First(World.rows("_User"), u => u.Get<string>("playername") == "buyer1").Get<int>("gems");
			Assert.Equal(1, rows);
			Assert.Equal(2, gems);
			// Once owned, the priced button is replaced by a plain ResButton.
			Assert.Null(find("ResButtonPrice(Clone)", null, "lgg5"));
			Assert.NotNull(find("ResButton(Clone)", null, "lgg5"));
			// The fragile platform's dialog takes its icon.
			click(find("ResButtonPrice(Clone)", null, "lgb4"));
			Engine.frames(30);
			Assert.True(map.m_ItemShowUI.activeSelf);
			Assert.Empty(Engine.exceptions);
			click(map.m_ItemShowUI.transform.Find("BackButton").gameObject);
			Engine.frames(30);
			// Picking a free item makes it the current pen, appends its index to m_curResList and
			// adds a pen bar button with that index.
			click(find("ResButton(Clone)", null, "lgb2"));
			Assert.Equal("lgb2", map.getResInfoByIndex(map.m_curResIndex).m_lid);
			Assert.Equal(map.m_curResIndex, map.m_curResList[map.m_curResList.Count - 1]);
			Assert.NotNull(button("tiled", map.m_curResIndex));
		}

		// A tap within a cell's width below the map, pen size 3 at the top left corner, an erase of
		// an empty cell.
		[Fact]
		public void DrawingOverTheMapsEdgeKeepsToTheMapAndErasingAnEmptyCellChangesNothing()
		{
			AutoMapShowScript map = open();
			click(button("tiled", 1));
			// The camera is sent far below the map, and updateCameraPos brings it back within
			// range before the tap.
			Camera.main.transform.position = new Vector3(0, -100, -10);
			map.updateCameraPos();
			Engine.frames(2);
			// The point is half a cell into column 20 and 0.6 units below the map, less than one
			// cell's 1.28. It still draws into cell (20, 0) on layer 3, and the layer-4 lava there
			// is unchanged.
			Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(20.5f * 1.28f, -0.6f, 0));
			Commands.run("tap " + (int)s.x + " " + (int)s.y);
			Assert.Equal("lge10", lid(map, 4, 20, 0));
			Assert.Equal("lgg1", lid(map, 3, 20, 0));
			click(button("tool", 0));
			// Erasing at the same point leaves layer 4 untouched.
			Commands.run("tap " + (int)s.x + " " + (int)s.y);
			Assert.Equal("lge10", lid(map, 4, 20, 0));

			click(button("tiled", 7));
			Camera.main.transform.position = new Vector3(0, 100, -10);
			map.updateCameraPos();
			Engine.frames(2);
			// The top left corner of layer 3, three columns by five rows, is emptied with -1, then
			// setUse is applied to the corner cell and the objects are rebuilt.
			for (int x = 0; x < 3; x++) for (int y = 45; y < 50; y++) map.m_layerArray[3, x, y] = -1;
			map.setUse(3, 0, 49, 5);
			map.updateObjArray();
			click(button("tiled", 1));
			click(button("penSizeAdd"));
			click(button("penSizeAdd"));
			// Size 3 at (0, 49) would cover columns -1 to 1 and rows 48 to 50. Only the in-map
			// part, columns 0 to 1 and rows 48 to 49, is drawn, so (1, 48) gets ground, (2, 47)
			// stays empty and the corner keeps an object.
			tap(map, 0, 49);
			Assert.Equal("lgg1", lid(map, 3, 1, 48));
			Assert.Equal("", lid(map, 3, 2, 47));
			Assert.NotNull(map.m_layerObjs[3, 0, 49]);
			Assert.Empty(Engine.exceptions);

			// Layers 3 and 4 are joined per cell, so one comparison covers both after the empty
			// cell (2, 47) is erased.
			string[,] before = new string[100, 50];
			for (int x = 0; x < 100; x++) for (int y = 0; y < 50; y++) before[x, y] = lid(map, 3, x, y) + lid(map, 4, x, y);
			click(button("tool", 0));
			tap(map, 2, 47);
			for (int x = 0; x < 100; x++) for (int y = 0; y < 50; y++) Assert.Equal(before[x, y], lid(map, 3, x, y) + lid(map, 4, x, y));
			Assert.Empty(Engine.exceptions);
		}

		// The coin limit counts coins hidden in boxes; the eraser takes a box's coin before the box;
		// the HUD count follows each change.
		[Fact]
		public void CoinsStopAtOneHundredCountingThoseInBoxesAndTheEraserTakesTheBoxCoinFirst()
		{
			AutoMapShowScript map = open();
			GDataClassScript g = GDataClassScript.Instance;
			int[] p = player(map);
			int x = p[0] + 9, y = p[1];
			// Pen index 5 draws the box "lgb2", and index 7 tapped onto it is stored as the box's
			// reward "7" instead of replacing it. The scene coin count is then 2, counting the
			// default coin and the hidden one.
			click(button("tiled", 5));
			tap(map, x, y);
			click(button("tiled", 7));
			tap(map, x, y);
			Assert.Equal("7", map.configGet(3, x, y, "reward"));
			Assert.Equal(2, g.m_sceneCoinsCount);
			// Ninety-seven index-7 cells are written straight into rows 45 and 47, since i % 2 * 2
			// alternates 0 and 2, with no count update. The next tap recounts, giving 2 + 97 + 1 =
			// 100.
			for (int i = 0; i < 97; i++) map.m_layerArray[3, i, 45 + i % 2 * 2] = 7;
			tap(map, x + 1, y);
			Assert.Equal(100, g.m_sceneCoinsCount);
			// A 101st coin is refused: the cell stays empty, the "c" count stays 100 and a note is
			// logged.
			tap(map, x + 2, y);
			Assert.Equal("", lid(map, 3, x + 2, y));
			Assert.Equal(100, map.getItemCountinScene("c"));
			Assert.Contains("note: A maximum of 100 gold coins is allowed", Engine.log);

			// The eraser on the box first takes only its reward, dropping the count to 99 and
			// leaving "lgb2". Erasing the plain coin gives 98, and a second erase on the box
			// removes the box itself.
			click(button("tool", 0));
			tap(map, x, y);
			Assert.Null(map.configGet(3, x, y, "reward"));
			Assert.Equal("lgb2", lid(map, 3, x, y));
			Assert.Equal(99, g.m_sceneCoinsCount);
			tap(map, x + 1, y);
			Assert.Equal(98, g.m_sceneCoinsCount);
			tap(map, x, y);
			Assert.Equal("", lid(map, 3, x, y));
		}
	}
}
