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
			EventSystem.click(Engine.objects().First(b => b.GetComponent<ButtonInfoScript>() && b.GetComponent<ButtonInfoScript>().m_buttonID == "tool" && b.GetComponent<ButtonInfoScript>().m_buttonIndex == 1));
			Engine.frame();
			return map;
		}

		static T at<T>(AutoMapShowScript c_map, int c_layer, int c_x, int c_y) where T : Component
		{
			return c_map.m_layerObjs[c_layer, c_x, c_y].GetComponent<T>();
		}

		// A slug at c_pos moving at c_angle, as a sword or arrow of the player.
		static SlugCommonScript slug(Vector3 c_pos, float c_angle, bool c_trigger = true)
		{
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
				ex = x + 3; ey = y;
				m.putItemAt(ex, ey, "e");
				m.configSet(3, ex, ey, "direction", "1");
				coins = m.isResAddedByLid("lgr1");
				m.configSet(3, ex, ey, "reward", coins.ToString());
			});
			EnemyCommonScript e = at<EnemyCommonScript>(map, 3, ex, ey);
			float x0 = e.transform.position.x;
			Engine.frames(10);
			Assert.Equal(1, e.faceT);
			Assert.True(e.transform.position.x > x0 + 1);
			for (int i = 0; i < 300 && e.faceT > 0; i++) Engine.frame();
			Assert.Equal(-1, e.faceT);
			float xTurn = e.transform.position.x;
			Engine.frames(10);
			Assert.True(e.transform.position.x < xTurn - 1);

			Engine.run(() => e.SendMessage("onFire"));
			SlugCommonScript fired = Engine.objects().First(g => g.name == "EnemySlug" && g.activeSelf).GetComponent<SlugCommonScript>();
			Assert.True(fired.m_speed < 0 && fired.transform.position.x < e.transform.position.x);

			slug(e.transform.position, 0);
			Engine.frame();
			Assert.Equal(2, e.m_hp);
			Assert.Equal(2f / 3, e.m_hpBar.GetComponent<ProgressUIScript>().m_value, 3);
			Assert.True(e.GetComponent<Rigidbody2D>().velocity.x > 0);

			string reward = map.m_resList[coins].name;
			int before = Engine.objects().Count(g => g.name == reward && g.activeSelf);
			Engine.frames(15);
			slug(e.transform.position, 180);
			Engine.frame();
			Assert.Equal(0, e.m_hp);
			Assert.Equal(before + 1, Engine.objects().Count(g => g.name == reward && g.activeSelf));
			Engine.frames(2);
			Assert.True(e == null);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void BoxesBreakOnHitsAndHardLandingsAndTheLampLightsOnceDroppingItsReward()
		{
			int x = 0, y = 0, coins = 0;
			AutoMapShowScript map = play((m, px, py) =>
			{
				x = px; y = py;
				coins = m.isResAddedByLid("lgr1");
				foreach (int dx in new int[] { 3, 6, 9 })
				{
					m.putItemAt(px + dx, py, dx < 9 ? "ck" : "l");
					m.configSet(dx < 9 ? 3 : 4, px + dx, py, "reward", coins.ToString());
				}
			});
			string reward = map.m_resList[coins].name;
			Func<int> count = () => Engine.objects().Count(g => g.name == reward && g.activeSelf);
			Func<int> dust = () => Engine.objects().Count(g => g.tag == "dust");
			BoxScript hit = at<BoxScript>(map, 3, x + 3, y), fall = at<BoxScript>(map, 3, x + 6, y);
			int c0 = count(), d0 = dust();
			for (int i = 0; i < 3; i++) { slug(hit.transform.position, 0); Engine.frame(); }
			Engine.frame();
			Assert.True(hit == null);
			Assert.Equal(c0 + 1, count());
			Assert.Equal(d0 + 4, dust());

			fall.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -9);
			Engine.frames(3);
			Assert.True(fall != null);
			fall.transform.position += new Vector3(0, 1, 0);
			fall.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -30);
			Engine.frames(8);
			Assert.True(fall == null);
			Assert.Equal(c0 + 2, count());

			LightScript lamp = at<LightScript>(map, 4, x + 9, y);
			for (int i = 0; i < 2; i++) { slug(lamp.transform.position, 0); Engine.frames(2); }
			Assert.Equal(1, lamp.GetComponent<Animator>().GetInteger("switch"));
			Assert.Equal(c0 + 3, count());
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void PlatformPatrolsByItsDirectionAndTheRollBallRollsAndTurnsAtWallsAndWhenHit()
		{
			int x = 0, y = 0;
			AutoMapShowScript map = play((m, px, py) =>
			{
				x = px; y = py;
				m.putItemAt(px + 3, py + 2, "mg");
				m.configSet(3, px + 3, py + 2, "direction", "2");
				m.putItemAt(px + 3, py, "rs");
				m.configSet(3, px + 3, py, "direction", "1");
			});
			Transform pf = at<MoveItemScript>(map, 3, x + 3, y + 2).transform;
			RollBallScript ball = at<RollBallScript>(map, 3, x + 3, y);
			float start = pf.position.x, ballX = ball.transform.position.x;
			Engine.frames(20);
			Assert.True(pf.position.x > start + 1);
			Assert.True(ball.transform.position.x > ballX + 1);
			float far = 0;
			for (int i = 0; i < 600 && pf.position.x >= far; i++) { far = pf.position.x; Engine.frame(); }
			Assert.True(far > start + 10);
			Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x < 0);
			for (int i = 0; i < 600 && pf.position.x > start - 1 && pf.position.x <= far; i++) { far = pf.position.x; Engine.frame(); }
			Engine.frames(40);
			Assert.InRange(pf.position.x, start, start + 1.5f);
			Assert.True(pf.GetComponent<Rigidbody2D>().velocity.x > 0);

			ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			slug(ball.transform.position, 0, false);
			Engine.frames(2);
			Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 0);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TraverseShowsAndHidesOnTheGlobalTimerAndTheClickBoxCrumblesAndComesBack()
		{
			int x = 0, y = 0;
			AutoMapShowScript map = play((m, px, py) =>
			{
				x = px; y = py;
				m.m_layerArray[3, px + 3, py] = m.addToRes(m.GetComponent<ResManagerScript>().makeObjectByLid("lge7"));
				m.configSet(3, px + 3, py, "timerMode", "1");
				m.putItemAt(px + 6, py - 1, "co");
			});
			Animator t = at<Animator>(map, 3, x + 3, y);
			Func<long> timer = () => GDataClassScript.Instance.m_timer;
			Assert.Equal(1, t.GetInteger("status"));
			for (int i = 0; i < 200 && timer() < 141; i++) Engine.frame();
			Assert.Equal(2, t.GetInteger("status"));
			for (int i = 0; i < 100 && timer() < 201; i++) Engine.frame();
			Assert.Equal(1, t.GetInteger("status"));

			ClickBoxScript box = at<ClickBoxScript>(map, 3, x + 6, y - 1);
			Transform player = GameObject.Find("Player").transform;
			Vector3 home = player.position;
			int d0 = Engine.objects().Count(g => g.tag == "dust");
			player.position = box.transform.position + new Vector3(0, 0.55f, 0);
			Engine.frame();
			player.position = home;
			Assert.Equal(10, box.m_image.transform.eulerAngles.z, 3);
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
				m.putItemAt(px + 3, py + 2, "o");
				foreach (int dx in new int[] { 3, 6 }) m.putItemAt(px + dx, py, "ck");
				m.putItemAt(px + 9, py, "e");
			});
			BoxScript box = at<BoxScript>(map, 3, x + 3, y);
			Rigidbody2D rb = box.GetComponent<Rigidbody2D>();
			float top = (y + 3) * map.m_tiledHeight;
			rb.velocity = new Vector2(0, 10);
			for (int i = 0; i < 40 && box && box.transform.position.y < top + 0.6f; i++) Engine.frame();
			Assert.True(box != null);
			rb.velocity = new Vector2(0, -10);
			Engine.frames(3);
			Assert.True(box == null);

			BoxScript other = at<BoxScript>(map, 3, x + 6, y);
			EnemyCommonScript e = at<EnemyCommonScript>(map, 3, x + 9, y);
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
			p.transform.position = g.transform.position + new Vector3(1.2f, 0, 0);
			Engine.frames(5);
			Assert.Equal("enemy", g.tag);
			Assert.True(g.transform.position.x < x0);

			e.m_hp = 1;
			Engine.frames(15);
			slug(g.transform.position, 0);
			Engine.frames(50);
			Assert.True(g != null);
			Assert.Equal("dust", LayerMask.LayerToName(g.layer));
			Engine.frames(210);
			Assert.True(g == null);
		}

		[Fact]
		public void VehicleIsPaidForBoardedRiddenAndLeftAtZeroHP()
		{
			World.fresh();
			GameObject car = null, pl = null;
			VehicleScript v = null;
			PlayerConScript p = null;
			Engine.run(() =>
			{
				GameObject cam = new GameObject("Main Camera");
				cam.tag = "MainCamera";
				cam.AddComponent<Camera>();
				car = new GameObject("Cart");
				car.tag = "vehicle";
				car.AddComponent<PolygonCollider2D>().isTrigger = true;
				v = car.AddComponent<VehicleScript>();
				v.m_rigidBody = car.AddComponent<Rigidbody2D>();
				v.m_main = v.m_seat = car;
				v.m_image = new GameObject("Image");
				v.m_image.transform.parent = car.transform;
				car.AddComponent<FixedScript>().identifier = "seat";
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
			Commands.run("key D 10");
			Assert.True(car.transform.position.x > 0.5f);
			v.m_hp = 2;
			Engine.frames(3);
			Assert.True(p.m_vehicle == null && pl.transform.parent == null);
			Engine.frames(60);
			Assert.Equal(0, car.transform.position.x);
			Assert.Equal("vehicle", car.tag);
		}
	}
}
