using System;
using System.IO;
using LeanCloud;
using UnityEngine;

namespace Game.Tests
{
	// A fresh world for each test: no objects, no cloud rows, a data folder of its own.
	static class World
	{
		public static string fresh()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA", dir);
			Engine.output = null;
			Engine.reset();
			AVClient.reset();
			return dir;
		}

		// Every row of a cloud class.
		public static AVObject[] rows(string c_class)
		{
			return System.Linq.Enumerable.ToArray(new AVQuery<AVObject>(c_class).FindAsync().Result);
		}
	}
}
