using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class ItemsTests
	{
		ITestOutputHelper o;
		public ItemsTests(ITestOutputHelper c_o) { o = c_o; }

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
	}
}
