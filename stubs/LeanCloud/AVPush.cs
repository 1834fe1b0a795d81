// A stand-in for the LeanCloud SDK and its server, written for this project.

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LeanCloud
{
	/// <summary>
	/// A push notification. SendAsync finds the installations the Query matches (every
	/// installation when Query is null), records the push with them in SentPushes and prints it;
	/// nothing is delivered anywhere.
	/// </summary>
	public class AVPush
	{
		private static readonly List<AVPush> s_sent = new List<AVPush>();

		public string Alert { get; set; }

		public AVQuery<AVInstallation> Query { get; set; }

		/// <summary>On a push in SentPushes: the installations it reached.</summary>
		public IList<AVInstallation> Reached { get; private set; }

		/// <summary>For tests: the pushes sent since the start or AVClient.reset(), oldest first.</summary>
		public static IList<AVPush> SentPushes
		{
			get { lock (s_sent) { return s_sent.ToArray(); } }
		}

		public Task SendAsync()
		{
			AVQuery<AVInstallation> query = Query != null ? Query : AVInstallation.Query;
			List<AVInstallation> reached = query.find(int.MaxValue, true);
			AVPush record = new AVPush();
			record.Alert = Alert;
			record.Query = Query;
			record.Reached = reached.AsReadOnly();
			lock (s_sent)
			{
				s_sent.Add(record);
			}
			List<string> ids = new List<string>();
			foreach (AVInstallation installation in reached)
			{
				ids.Add(installation.ObjectId);
			}
			Console.WriteLine("AVPush \"" + Alert + "\" to " + reached.Count + " installation(s)" + (ids.Count > 0 ? ": " + string.Join(", ", ids) : ""));
			return Task.CompletedTask;
		}

		internal static void clearSent()
		{
			lock (s_sent)
			{
				s_sent.Clear();
			}
		}
	}
}
