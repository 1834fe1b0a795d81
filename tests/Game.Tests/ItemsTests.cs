/*
 * Runs game items in the editor's test play and checks their behaviour frame by frame: enemies,
 * boxes, the torch, moving platforms, the roll ball, obstacles, timed traverse tiles, the click
 * box, one-way ground, lava and a vehicle. play sets up the default map and lets each test place
 * items beside the player through putItemAt, put and configSet. It then starts play, so the editor
 * builds live objects from those cells, and at fetches components from them. Hits come from slug,
 * a motionless slug-tagged collider dropped onto a target, and time passes only through
 * Engine.frames, so each assertion depends on how many frames have run. The vehicle test instead
 * builds its objects by hand.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	public class ItemsTests
	{
		// The editor's default map (a room in the ground, the player in it, lava below); c_place
		// puts items at cells beside the player, then the editor's play button starts test play.
		static AutoMapShowScript play(Action<AutoMapShowScript, int, int> c_place)
		{
			World.fresh();
			Scenes.register();
			Engine.loadScene("maptest");
			Engine.frames(5);
			AutoMapShowScript map = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
			DrawableItemScript p = GameObject.Find("Player").GetComponent<DrawableItemScript>();
			c_place(map, p.m_atX, p.m_atY);
			click("tool", 1);
			return map;
		}

		// A button of the editor's bars by its id and index.
		static void click(string c_id, int c_index)
		{
			// Only one frame follows, unlike the eleven of the editor tests' click.
			EventSystem.click(EditorTests.button(c_id, c_index));
			Engine.frame();
		}

		// The item of that catalog id at a cell, on its layer.
		static void put(AutoMapShowScript c_map, int c_x, int c_y, string c_lid)
		{
			// addToRes returns the resource index that a cell stores. getResLayerByLid's offset is
			// added to 3, so a layer-0 item goes into layer 3 and a layer-1 item into layer 4.
			int res = c_map.addToRes(c_map.GetComponent<ResManagerScript>().makeObjectByLid(c_lid));
			c_map.m_layerArray[3 + c_map.getResLayerByLid(c_lid), c_x, c_y] = res;
		}

		static T at<T>(AutoMapShowScript c_map, int c_layer, int c_x, int c_y) where T : Component
		{
			// A cell with no built object makes this throw, which fails the test.
			return c_map.m_layerObjs[c_layer, c_x, c_y].GetComponent<T>();
		}

		// A slug at c_pos moving at c_angle, as a sword or arrow of the player.
		static SlugCommonScript slug(Vector3 c_pos, float c_angle, bool c_trigger = true)
		{
			// Speed 0 keeps the slug where it is put, so it hits whatever overlaps it on the next
			// physics step, and c_angle only gives the hit's direction. With c_trigger false the
			// collider is solid and can push, which the roll-ball check uses.
			GameObject go = new GameObject("Arrow");
			go.tag = "slug";
			go.transform.position = c_pos;
			go.AddComponent<BoxCollider2D>().isTrigger = c_trigger;
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			SlugCommonScript s = go.AddComponent<SlugCommonScript>();
			s.m_speed = 0;
			s.m_moveAngle = c_angle;
			s.m_attackStaticBox = true;
			return s;
		}

		[Fact]
		public void EnemyPatrolsTurnsAtTheWallFiresTakesHitsAndDiesDroppingItsReward()
		{
			int ex = 0, ey = 0, coins = 0;
			AutoMapShowScript map = play((m, x, y) =>
			{
				// The enemy stands three cells right of the player facing right (direction "1"),
				// and its reward is the index of "lgr1" in the resources.
				ex = x + 3; ey = y;
				m.putItemAt(ex, ey, "e");
				m.configSet(3, ex, ey, "direction", "1");
				coins = m.isResAddedByLid("lgr1");
				m.configSet(3, ex, ey, "reward", coins.ToString());
			});
			EnemyCommonScript e = at<EnemyCommonScript>(map, 3, ex, ey);
			float x0 = e.transform.position.x;
			Engine.frames(10);
			// Ten frames in it faces right (faceT 1) and has moved over a unit. It then walks
			// until faceT flips, within 300 frames, and walks back left.
			Assert.Equal(1, e.faceT);
			Assert.True(e.transform.position.x > x0 + 1);
			for (int i = 0; i < 300 && e.faceT > 0; i++) Engine.frame();
			Assert.Equal(-1, e.faceT);
			float xTurn = e.transform.position.x;
			Engine.frames(10);
			Assert.True(e.transform.position.x < xTurn - 1);

			// onFire makes an active EnemySlug with negative speed left of the enemy, matching its
			// left-facing direction.
			Engine.run(() => e.SendMessage("onFire"));
			SlugCommonScript fired = Engine.objects().First(g => g.name == "EnemySlug" && g.activeSelf).GetComponent<SlugCommonScript>();
			Assert.True(fired.m_speed < 0 && fired.transform.position.x < e.transform.position.x);

			// A hit at angle 0 takes one of three hp, the bar shows 2/3, and the enemy is pushed
			// right.
			slug(e.transform.position, 0);
			Engine.frame();
			Assert.Equal(2, e.m_hp);
			Assert.Equal(2f / 3, e.m_hpBar.GetComponent<ProgressUIScript>().m_value, 3);
			// Its fill is cut from the bar's own place in the texture.
			Sprite bar = e.m_hpBar.GetComponent<SpriteRenderer>().sprite;
			SpriteRenderer fill = Engine.objects().Select(g => g.GetComponent<SpriteRenderer>()).First(r => r != null && r.sprite != null && r.sprite.texture == bar.texture && !r.GetComponent<ProgressUIScript>());
			// The fill is the renderer sharing the bar's texture without a ProgressUIScript, and
			// its sprite rect must start at the same y.
			Assert.Equal(bar.rect.y, fill.sprite.rect.y);
			Assert.True(e.GetComponent<Rigidbody2D>().velocity.x > 0);

			string reward = map.m_resList[coins].name;
			int before = Engine.objects().Count(g => g.name == reward && g.activeSelf);
			// After fifteen frames a hit at angle 180 takes the last two hp at once, one more
			// active reward object appears, and the enemy is destroyed two frames later.
			Engine.frames(15);
			slug(e.transform.position, 180);
			Engine.frame();
			Assert.Equal(0, e.m_hp);
			Assert.Equal(before + 1, Engine.objects().Count(g => g.name == reward && g.activeSelf));
			Engine.frames(2);
			Assert.True(e == null);
			Assert.Empty(Engine.exceptions);
		}

		// A bucket, a wooden box and a breakable tile break on hits, the bucket also on a hard
		// landing; a dynamic stone takes hits and stays; a coin tapped onto the torch in the editor
		// drops when it is lit.
		[Fact]
		public void BoxesBreakOnHitsAndHardLandingsStonesStayAndTheTorchLightsOnceDroppingItsCoin()
		{
			int x = 0, y = 0, coins = 0;
			// Boxes go every second cell from three right of the player, each rewarding the coin.
			// The last "lgb2" is the one dropped from a height later.
			string[] boxes = { "lgb2", "lgb3", "lgb1", "lgb5", "lgb2" };
			AutoMapShowScript map = play((m, px, py) =>
			{
				x = px; y = py;
				coins = m.isResAddedByLid("lgr1");
				for (int i = 0; i < boxes.Length; i++)
				{
					put(m, px + 3 + 2 * i, py, boxes[i]);
					m.configSet(3, px + 3 + 2 * i, py, "reward", coins.ToString());
				}
				m.putItemAt(px + 2, py + 1, "l");
				// A bucket on the first box, and an enemy in the air above it.
				put(m, px + 3, py + 1, "lgb2");
				m.putItemAt(px + 3, py + 3, "e");
				m.updateObjArray();
				// Still in the editor, with objects built, the coin's pen button is chosen and
				// tapped onto the torch on layer 4.
				click("tiled", coins);
				Engine.frames(10);
				Vector3 s = Camera.main.WorldToScreenPoint(m.m_layerObjs[4, px + 2, py + 1].transform.position);
				Commands.run("tap " + (int)s.x + " " + (int)s.y);
			});
			string reward = map.m_resList[coins].name;
			Func<int> count = () => Engine.objects().Count(g => g.name == reward && g.activeSelf);
			Func<int> dust = () => Engine.objects().Count(g => g.tag == "dust");
			// c0 and d0 are the reward and dust counts once play has started.
			int c0 = count(), d0 = dust();
			// Three hits break each of the first three boxes, each dropping its coin. The fourth,
			// "lgb5", survives and drops nothing, so the count rises by 1, 2, 3, then stays at 3.
			for (int i = 0; i < 4; i++)
			{
				BoxScript hit = at<BoxScript>(map, 3, x + 3 + 2 * i, y);
				for (int j = 0; j < 3; j++) { slug(hit.transform.position, 0); Engine.frame(); }
				Engine.frame();
				Assert.Equal(i < 3, hit == null);
				Assert.Equal(c0 + Math.Min(i + 1, 3), count());
			}
			// Twelve dust objects come from the three broken boxes, and the stone's body is
			// dynamic.
			Assert.Equal(d0 + 12, dust());
			Assert.False(at<Rigidbody2D>(map, 3, x + 9, y).isKinematic);

			// A landing at 9 units per second leaves the last box whole. Lifted a unit and sent
			// down at 30, it breaks within eight frames and drops its coin.
			BoxScript fall = at<BoxScript>(map, 3, x + 11, y);
			fall.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -9);
			Engine.frames(3);
			Assert.True(fall != null);
			fall.transform.position += new Vector3(0, 1, 0);
			fall.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -30);
			Engine.frames(8);
			Assert.True(fall == null);
			Assert.Equal(c0 + 4, count());

			// Two hits two frames apart set the torch Animator's "switch" to 1 and add the fifth
			// reward.
			LightScript lamp = at<LightScript>(map, 4, x + 2, y + 1);
			for (int i = 0; i < 2; i++) { slug(lamp.transform.position, 0); Engine.frames(2); }
			Assert.Equal(1, lamp.GetComponent<Animator>().GetInteger("switch"));
			Assert.Equal(c0 + 5, count());

			// The pieces of the first box rose past the bucket; the enemy's corpse falling fast onto
			// it breaks it and is retagged.
			BoxScript top = at<BoxScript>(map, 3, x + 3, y + 1);
			EnemyCommonScript e = at<EnemyCommonScript>(map, 3, x + 3, y + 3);
			Assert.True(top != null);
			// With m_destoryType 2 and one hp the next hit kills the enemy, and sent down at 12 it
			// breaks the bucket within ten frames.
			e.m_destoryType = 2;
			e.m_hp = 1;
			slug(e.transform.position, 0);
			Engine.frame();
			e.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -12);
			Engine.frames(10);
			Assert.True(top == null);
			Assert.Equal("dust", e.tag);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void PlatformPatrolsByItsDirectionTheRollBallRollsAndTurnsAtWallsAndWhenHitAndObstaclesHurt()
		{
			int x = 0, y = 0;
			// Fixed ones and the stone on the top row, the fire a row above the player, out of their way.
			string[] obstacles = { "lge5", "lge9", "lge3", "lge8" };
			AutoMapShowScript map = play((m, px, py) =>
			{
				x = px; y = py;
				// Obstacles go three cells apart from six right of the player: the first three on
				// row py+3, "lge8" on py+1 at px+15, which is the one tracked as fire.
				for (int i = 0; i < obstacles.Length; i++) put(m, px + 6 + 3 * i, py + (i < 3 ? 3 : 1), obstacles[i]);
				// The platform, with direction "2", sits two rows above the roll ball, which has
				// direction "1".
				m.putItemAt(px + 3, py + 2, "mg");
				m.configSet(3, px + 3, py + 2, "direction", "2");
				m.putItemAt(px + 3, py, "rs");
				m.configSet(3, px + 3, py, "direction", "1");
			});
			Transform pf = at<MoveItemScript>(map, 3, x + 3, y + 2).transform;
			RollBallScript ball = at<RollBallScript>(map, 3, x + 3, y);
			Transform fire = at<Transform>(map, 3, x + 15, y + 1);
			float start = pf.position.x, ballX = ball.transform.position.x, fireX = fire.position.x;
			Engine.frames(20);
			// After twenty frames the platform and ball have moved right and the fire left, each
			// by over a unit.
			Assert.True(pf.position.x > start + 1);
			Assert.True(fire.position.x < fireX - 1);
			Assert.True(ball.transform.position.x > ballX + 1);
			float far = 0;
			// The platform is followed until its x stops rising, within 600 frames. By then it is
			// over ten units out and the ball has turned back left.
			for (int i = 0; i < 600 && pf.position.x >= far; i++) { far = pf.position.x; Engine.frame(); }
			Assert.True(far > start + 10);
			Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x < 0);
			// It is then followed until it stops falling or passes a unit left of its start. Forty
			// frames later it is within 1.5 of the start and heading right again.
			for (int i = 0; i < 600 && pf.position.x > start - 1 && pf.position.x <= far; i++) { far = pf.position.x; Engine.frame(); }
			Engine.frames(40);
			Assert.InRange(pf.position.x, start, start + 1.5f);
			Assert.True(pf.GetComponent<Rigidbody2D>().velocity.x > 0);

			// The stopped ball, struck by a solid slug at angle 0, rolls right again.
			ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			slug(ball.transform.position, 0, false);
			Engine.frames(2);
			Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 0);

			// The player is put on each obstacle in turn, once the last hit's invulnerability is over.
			PlayerScript p = GameObject.Find("Player").GetComponent<PlayerScript>();
			for (int i = 0; i < obstacles.Length; i++)
			{
				Transform o = map.m_layerObjs[3 + map.getResLayerByLid(obstacles[i]), x + 6 + 3 * i, y + (i < 3 ? 3 : 1)].transform;
				// The player waits 101 frames beside the obstacle at its own row's height. Its hp
				// is then set to 3 just before contact, so 2 shows one hit per obstacle.
				p.transform.position = new Vector3(o.position.x, y * map.m_tiledHeight, 0);
				Engine.frames(101);
				p.m_hp = 3;
				p.transform.position = o.position;
				Engine.frames(2);
				Assert.Equal(2, p.m_hp);
			}

			// Started again at its start, with two dynamic stones stacked ahead and their seam at its
			// height: it turns once at them and goes back.
			pf.position = new Vector3(start, pf.position.y, 0);
			pf.SendMessage("startRun");
			// Two "lgb5" copies go six units ahead, offset by -0.5 and +0.5 so their seam is at
			// the platform's height. Within 150 frames the platform must turn before 5.5 units and
			// move left.
			int stone = map.addToRes(map.GetComponent<ResManagerScript>().makeObjectByLid("lgb5"));
			for (int i = 0; i < 2; i++)
			{
				GameObject s = UnityEngine.Object.Instantiate(map.m_resList[stone]);
				s.transform.position = pf.position + new Vector3(6, i - 0.5f, 0);
				s.SetActive(true);
			}
			Engine.frames(150);
			Assert.True(pf.position.x < start + 5.5f && pf.GetComponent<Rigidbody2D>().velocity.x < 0);
			// endRun stops it where it is.
			pf.SendMessage("endRun");
			// After endRun its x is unchanged over five frames.
			float stop = pf.position.x;
			Engine.frames(5);
			Assert.Equal(stop, pf.position.x);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TraverseShowsAndHidesOnTheGlobalTimerAndTheClickBoxCrumblesAndComesBack()
		{
			int x = 0, y = 0;
			AutoMapShowScript map = play((m, px, py) =>
			{
				x = px; y = py;
				put(m, px + 3, py, "lge7");
				// timerMode "1" ties the traverse tile to the global m_timer. The click box "co"
				// sits one row below the player, six cells right.
				m.configSet(3, px + 3, py, "timerMode", "1");
				m.putItemAt(px + 6, py - 1, "co");
			});
			Animator t = at<Animator>(map, 3, x + 3, y);
			Func<long> timer = () => GDataClassScript.Instance.m_timer;
			// The Animator status starts at 1, is 2 once the timer reaches 141 and is 1 again by
			// 201, and the frame caps bound each wait.
			Assert.Equal(1, t.GetInteger("status"));
			for (int i = 0; i < 200 && timer() < 141; i++) Engine.frame();
			Assert.Equal(2, t.GetInteger("status"));
			for (int i = 0; i < 100 && timer() < 201; i++) Engine.frame();
			Assert.Equal(1, t.GetInteger("status"));

			ClickBoxScript box = at<ClickBoxScript>(map, 3, x + 6, y - 1);
			Transform player = GameObject.Find("Player").transform;
			Vector3 home = player.position;
			int d0 = Engine.objects().Count(g => g.tag == "dust");
			// One frame with the player 0.55 above the box sets it off, tilting its image to 10
			// degrees.
			player.position = box.transform.position + new Vector3(0, 0.55f, 0);
			Engine.frame();
			player.position = home;
			Assert.Equal(10, box.m_image.transform.eulerAngles.z, 3);
			// Thirty-one frames later the image is hidden, the box is on the "dust" layer and four
			// dust objects have appeared. After 270 more frames it is shown again on the "box"
			// layer.
			Engine.frames(31);
			Assert.False(box.m_image.GetComponent<SpriteRenderer>().enabled);
			Assert.Equal("dust", LayerMask.LayerToName(box.gameObject.layer));
			Assert.Equal(d0 + 4, Engine.objects().Count(g => g.tag == "dust"));
			Engine.frames(270);
			Assert.True(box.m_image.GetComponent<SpriteRenderer>().enabled);
			Assert.Equal("box", LayerMask.LayerToName(box.gameObject.layer));
		}

		[Fact]
		public void OneWayGroundLetsABoxUpFromBelowButNotDownAndLavaKillsEnemiesAndBoxes()
		{
			int x = 0, y = 0;
			AutoMapShowScript map = play((m, px, py) =>
			{
				x = px; y = py;
				// One-way ground "o" goes two rows above the player, crates "ck" three and six
				// cells right, and an enemy nine right.
				m.putItemAt(px + 3, py + 2, "o");
				foreach (int dx in new int[] { 3, 6 }) m.putItemAt(px + dx, py, "ck");
				m.putItemAt(px + 9, py, "e");
			});
			BoxScript box = at<BoxScript>(map, 3, x + 3, y);
			Rigidbody2D rb = box.GetComponent<Rigidbody2D>();
			// top is the top of the one-way row, (y + 3) cells high. The box is pushed up at 10
			// until 0.6 above it, for at most 40 frames, and must survive the pass.
			float top = (y + 3) * map.m_tiledHeight;
			rb.velocity = new Vector2(0, 10);
			for (int i = 0; i < 40 && box && box.transform.position.y < top + 0.6f; i++) Engine.frame();
			Assert.True(box != null);
			// Sent down at 10, the box is destroyed within three frames.
			rb.velocity = new Vector2(0, -10);
			Engine.frames(3);
			Assert.True(box == null);

			BoxScript other = at<BoxScript>(map, 3, x + 6, y);
			EnemyCommonScript e = at<EnemyCommonScript>(map, 3, x + 9, y);
			// A height of two cells lies in rows 0 to 4, where the default map has lava. Within
			// two frames the crate is destroyed and the enemy's hp is zero or below.
			other.transform.position = new Vector3(other.transform.position.x, map.m_tiledHeight * 2, 0);
			e.transform.position = new Vector3(e.transform.position.x, map.m_tiledHeight * 2, 0);
			Engine.frames(2);
			Assert.True(other == null);
			Assert.True(e.m_hp <= 0);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void EnemyUnderItsActivationTriggerWaitsForThePlayerAndACorpseStaysUntilItsTime()
		{
			int x = 0, y = 0;
			AutoMapShowScript map = play((m, px, py) => { x = px; y = py; m.putItemAt(px + 6, py, "e"); });
			// A fresh copy of the "lge1" resource is set up by hand at the enemy's cell, with a 3
			// by 1 trigger and m_sceneMode 2, before startRun.
			GameObject g = UnityEngine.Object.Instantiate(map.m_resList[map.isResAddedByLid("lge1")]);
			g.transform.position = at<Transform>(map, 3, x + 6, y).position;
			EnemyCommonScript e = g.GetComponent<EnemyCommonScript>();
			e.m_activeTrigger = g.AddComponent<BoxCollider2D>();
			e.m_activeTrigger.isTrigger = true;
			e.m_activeTrigger.size = new Vector2(3, 1);
			e.m_destoryType = 1;
			g.GetComponent<DrawableItemScript>().m_sceneMode = 2;
			Engine.run(() => { g.SetActive(true); g.SendMessage("startRun"); });
			float x0 = g.transform.position.x;
			// Until something enters its trigger it keeps still, is tagged "dust" and takes no
			// damage.
			Engine.frames(10);
			Assert.Equal(x0, g.transform.position.x);
			Assert.Equal("dust", g.tag);
			slug(g.transform.position, 0);
			Engine.frame();
			Assert.Equal(3, e.m_hp);

			GameObject p = new GameObject("Walker");
			p.tag = "Player";
			p.AddComponent<Rigidbody2D>();
			p.AddComponent<BoxCollider2D>();
			// Walker is 1.2 right, inside the trigger's 1.5 half-width. Within five frames the
			// enemy is tagged "enemy" and has moved left of its start.
			p.transform.position = g.transform.position + new Vector3(1.2f, 0, 0);
			Engine.frames(5);
			Assert.Equal("enemy", g.tag);
			Assert.True(g.transform.position.x < x0);
			// A slug-tagged object without a bullet script hits it from the front for 1.
			UnityEngine.Object.DestroyImmediate(slug(g.transform.position + new Vector3(e.faceT * 0.3f, 0, 0), 0));
			Engine.frame();
			Assert.Equal(2, e.m_hp);
			Assert.Equal(2f / 3, e.m_hpBar.GetComponent<ProgressUIScript>().m_value, 3);

			// With one hp and a coin reward, a hit fifteen frames later kills it. With
			// m_destoryType 1 the corpse stays on the "dust" layer for at least 50 frames, drops
			// one coin in all, and is gone 210 frames after that.
			e.m_hp = 1;
			e.m_reward = map.m_resList[map.isResAddedByLid("lgr1")];
			Func<int> coins = () => Engine.objects().Count(o => o.name == e.m_reward.name && o.activeSelf);
			Engine.frames(15);
			slug(g.transform.position, 0);
			Engine.frames(50);
			Assert.True(g != null);
			Assert.Equal("dust", LayerMask.LayerToName(g.layer));
			// A slug on the corpse drops no more coins.
			Assert.Equal(1, coins());
			slug(g.transform.position, 0);
			Engine.frame();
			Assert.Equal(1, coins());
			Engine.frames(210);
			Assert.True(g == null);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void VehicleIsPaidForBoardedRiddenAndLeftAtZeroHP()
		{
			World.fresh();
			GameObject car = null, pl = null;
			VehicleScript v = null;
			PlayerConScript p = null;
			// The scene is built by hand with no editor: a main camera, a cart carrying the
			// vehicle script on a child, and a bare player at x 3.
			Engine.run(() =>
			{
				GameObject cam = new GameObject("Main Camera");
				cam.tag = "MainCamera";
				cam.AddComponent<Camera>();
				// The cart's trigger is on its root, the vehicle's script on a child of it.
				car = new GameObject("Cart");
				car.tag = "vehicle";
				car.AddComponent<PolygonCollider2D>().isTrigger = true;
				GameObject body = new GameObject("Body");
				body.transform.parent = car.transform;
				v = body.AddComponent<VehicleScript>();
				v.m_rigidBody = car.AddComponent<Rigidbody2D>();
				v.m_main = v.m_seat = car;
				v.m_image = new GameObject("Image");
				v.m_image.transform.parent = car.transform;
				car.AddComponent<FixedScript>().identifier = "seat";
				// m_confirmNeeded 1 and m_cost 5 make boarding with key O cost five coins.
				v.m_confirmNeeded = 1;
				v.m_cost = 5;
				pl = new GameObject("Player");
				pl.tag = "Player";
				p = pl.AddComponent<PlayerConScript>();
				p.m_body = pl.AddComponent<Rigidbody2D>();
				p.m_f_ani = pl.AddComponent<Animator>();
				pl.AddComponent<CircleCollider2D>().isTrigger = true;
				pl.transform.position = new Vector3(3, 0, 0);
			});
			Engine.frames(2);
			pl.transform.position = car.transform.position;
			// Standing in the cart's trigger sets m_canVehicle. With 4 coins key O does nothing;
			// with 8 it boards, leaves 3 and parents the player to the cart.
			Engine.frames(2);
			Assert.Equal(v, p.m_canVehicle);
			GDataClassScript.Instance.m_coinsCount = 4;
			Commands.run("key O 1");
			Assert.True(p.m_vehicle == null);
			GDataClassScript.Instance.m_coinsCount = 8;
			Commands.run("key O 1");
			Assert.Equal(v, p.m_vehicle);
			Assert.Equal(3, GDataClassScript.Instance.m_coinsCount);
			Assert.Equal(car.transform, pl.transform.parent);
			// Ten frames of key D drive the cart past x 0.5.
			Commands.run("key D 10");
			Assert.True(car.transform.position.x > 0.5f);
			// After m_hp is set to 2 the rider is off and unparented within three frames. Sixty
			// frames later the cart is back at x 0 and tagged "vehicle".
			v.m_hp = 2;
			Engine.frames(3);
			Assert.True(p.m_vehicle == null && pl.transform.parent == null);
			Engine.frames(60);
			Assert.Equal(0, car.transform.position.x);
			Assert.Equal("vehicle", v.tag);

			// Left and boarded again within a second: the ride is not sent back to the start.
			GDataClassScript.Instance.m_coinsCount = 10;
			for (int i = 0; i < 2; i++)
			{
				if (i == 1)
				{
					// On the second pass the player gets off at low hp and boards again within
					// eight frames.
					v.m_hp = 2;
					Engine.frames(8);
					Assert.True(p.m_vehicle == null);
				}
				pl.transform.position = car.transform.position;
				Engine.frames(1);
				Commands.run("key O 1");
				Assert.Equal(v, p.m_vehicle);
			}
			// After this quick reboarding the cart keeps its driven x over 60 frames, and the
			// body's tag reads "Player".
			Commands.run("key D 10");
			float x = car.transform.position.x;
			Engine.frames(60);
			Assert.Equal(x, car.transform.position.x);
			Assert.Equal("Player", v.tag);
			Assert.Empty(Engine.exceptions);
		}
	}
}
