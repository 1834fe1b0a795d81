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
		static SlugCommonScript slug(Vector3 c_pos, float c_angle)
		{
			GameObject go = new GameObject("Arrow");
			go.tag = "slug";
			go.transform.position = c_pos;
			go.AddComponent<BoxCollider2D>().isTrigger = true;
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
	}
}
