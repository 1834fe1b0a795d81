/*
 * Checks the account flow against the LeanCloud world: login with an unknown id fails and logs a
 * note, loginOrRegister creates the account, logs in and saves the username to PlayerPrefs, and a
 * repeat reuses the same _User row.
 */
using LeanCloud;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AccountTests
	{
		[Fact]
		public void LoginOrRegisterMakesTheAccountOnceAndLoginRefusesAnUnknownOne()
		{
			World.fresh();
			GDataClassScript g = null;
			Engine.run(() => { g = GDataClassScript.Instance; g.m_curUserID = "never"; g.login(); });
			Assert.Equal(0, g.m_logined);
			Assert.Contains("note: Login failed", Engine.log);

			Engine.run(() => { g.m_curUserID = "acc1"; g.m_username = "nickname1"; g.loginOrRegister(); });
			Assert.Equal(1, g.m_logined);
			Assert.Equal("nickname1", PlayerPrefs.GetString("username"));

			g.m_logined = 0;
			Engine.run(() => g.loginOrRegister());
			Assert.Equal(1, g.m_logined);
			Assert.Single(World.rows("_User"), u => u.Get<string>("playername") == "acc1");
		}
	}
}
