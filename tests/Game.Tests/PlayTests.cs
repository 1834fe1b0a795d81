using System.Linq;
using LeanCloud;
using UnityEngine;
using UnityEngine.EventSystems;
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
			// ButtonL is held: its PointerDown entry, wired by relinkUI, without the release.
			x = p.transform.position.x;
			foreach (EventTrigger.Entry e in GameObject.Find("ButtonL").GetComponent<EventTrigger>().triggers)
				if (e.eventID == EventTriggerType.PointerDown) e.callback.Invoke(null);
			Engine.frames(10);
			Assert.True(p.transform.position.x < x - 1);
			Assert.True(p.transform.localScale.x < 0);

			Commands.run("click ButtonA");
			Assert.Equal(1, p.jumping);
			Assert.Equal(1, p.m_jumpCount);
			Commands.run("key O 3");
			Assert.Equal(1, p.m_jumpCount);
			Assert.True(p.m_body.velocity.y >= 7);

			Commands.run("key I 1");
			Assert.Equal(3, p.m_b_ani.GetInteger("status"));
			Assert.True(p.attactT > 50);
			Assert.Empty(Engine.exceptions);
		}
	}
}
