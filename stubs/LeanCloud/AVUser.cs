// A stand-in for the LeanCloud SDK and its server, written for this project.

using System;
using System.Threading.Tasks;

namespace LeanCloud
{
	/// <summary>
	/// A row of the class "_User". SignUpAsync adds it (refusing a name already taken, or a
	/// missing name or password) and makes it the current user; LogInAsync checks name and
	/// password against the stored users and makes a fresh copy of the row the current user.
	/// The password is kept on the server only: rows read back do not carry it.
	/// </summary>
	public class AVUser : AVObject
	{
		private static AVUser s_currentUser;
		private string m_password;

		public AVUser() : base("_User")
		{
		}

		/// <summary>The user signed up or logged in last; null before that (and after AVClient.reset()).</summary>
		public static AVUser CurrentUser
		{
			get { return s_currentUser; }
		}

		public static AVQuery<AVUser> Query
		{
			get { return new AVQuery<AVUser>("_User"); }
		}

		public string Username
		{
			get { return valueOrNull("username") as string; }
			set { this["username"] = value; }
		}

		/// <summary>Write-only, as in the SDK; sent by SignUpAsync.</summary>
		public string Password
		{
			set { m_password = value; }
		}

		public Task SignUpAsync()
		{
			if (ObjectId != null)
			{
				return Task.FromException(new InvalidOperationException("Cannot sign up a user that already exists."));
			}
			Task task = save(m_password);
			if (!task.IsFaulted)
			{
				m_password = null;
				s_currentUser = this;
			}
			return task;
		}

		public static Task<AVUser> LogInAsync(string username, string password)
		{
			AVClient.AVRow row;
			try
			{
				row = AVClient.logIn(username, password);
			}
			catch (AVException e)
			{
				return Task.FromException<AVUser>(e);
			}
			AVUser user = new AVUser();
			user.loadFrom(row);
			s_currentUser = user;
			return Task.FromResult(user);
		}

		internal static void setCurrentUser(AVUser c_user)
		{
			s_currentUser = c_user;
		}
	}
}
