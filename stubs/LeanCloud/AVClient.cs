// A stand-in for the LeanCloud SDK and its server, written for this project (the real SDK talks
// to LeanCloud's service; here the "server" is this class, keeping rows in memory for the process).

using System;
using System.Collections.Generic;
using System.Globalization;

namespace LeanCloud
{
	/// <summary>
	/// The stand-in's server: one table of rows per class name, in memory for the process, shared
	/// by every AVObject, AVUser, AVQuery and AVPush. Values are stored as the service's JSON
	/// gives them back: whole numbers as long, other numbers as double. Rows carry an optional
	/// ACL, honoured on reads and writes for the current user. All access goes through one lock,
	/// since the game's continuations run on thread-pool threads.
	/// </summary>
	public static class AVClient
	{
		// The service's default and largest page of results.
		internal const int c_defaultLimit = 100;
		internal const int c_maxLimit = 1000;

		private static readonly object s_lock = new object();
		private static Dictionary<string, List<AVRow>> s_classes = new Dictionary<string, List<AVRow>>();
		private static long s_lastId;

		/// <summary>
		/// For tests: empties the store (every class's rows), restarts object ids, logs the current
		/// user out and forgets the pushes sent, as if the process had just started.
		/// </summary>
		public static void reset()
		{
			lock (s_lock)
			{
				s_classes.Clear();
				s_lastId = 0;
			}
			AVUser.setCurrentUser(null);
			AVPush.clearSent();
		}

		// ---- rows ----

		internal class AVRow
		{
			public string ObjectId;
			public Dictionary<string, object> Data = new Dictionary<string, object>();
			public AVACL ACL;
			public string Password;

			// What leaves the server: copied values, no password.
			public AVRow snapshot()
			{
				AVRow copy = new AVRow();
				copy.ObjectId = ObjectId;
				foreach (KeyValuePair<string, object> pair in Data)
				{
					copy.Data[pair.Key] = copyValue(pair.Value);
				}
				copy.ACL = ACL == null ? null : ACL.copy();
				return copy;
			}
		}

		private static List<AVRow> rowsOf(string c_className)
		{
			List<AVRow> rows;
			if (!s_classes.TryGetValue(c_className, out rows))
			{
				rows = new List<AVRow>();
				s_classes[c_className] = rows;
			}
			return rows;
		}

		private static AVRow findRow(string c_className, string c_objectId)
		{
			foreach (AVRow row in rowsOf(c_className))
			{
				if (row.ObjectId == c_objectId)
				{
					return row;
				}
			}
			return null;
		}

		private static AVRow findUser(string c_username)
		{
			foreach (AVRow row in rowsOf("_User"))
			{
				object name;
				if (row.Data.TryGetValue("username", out name) && c_username.Equals(name))
				{
					return row;
				}
			}
			return null;
		}

		private static bool canRead(AVRow c_row)
		{
			return c_row.ACL == null || c_row.ACL.allowsRead();
		}

		private static bool canWrite(AVRow c_row, string c_userId)
		{
			return c_row.ACL == null || c_row.ACL.allowsWrite(c_userId);
		}

		private static string currentUserId()
		{
			AVUser user = AVUser.CurrentUser;
			return user == null ? null : user.ObjectId;
		}

		/// <summary>Adds a row and returns its new object id. A _User row needs a name not taken and a password.</summary>
		internal static string insertRow(string c_className, Dictionary<string, object> c_values, AVACL c_acl, string c_password)
		{
			lock (s_lock)
			{
				if (c_className == "_User")
				{
					object name;
					c_values.TryGetValue("username", out name);
					if (!(name is string) || ((string)name).Length == 0)
					{
						throw new AVException(AVException.ErrorCode.UsernameMissing, "Username is missing or empty.");
					}
					if (string.IsNullOrEmpty(c_password))
					{
						throw new AVException(AVException.ErrorCode.PasswordMissing, "Password is missing or empty.");
					}
					if (findUser((string)name) != null)
					{
						throw new AVException(AVException.ErrorCode.UsernameTaken, "Username has already been taken.");
					}
				}
				AVRow row = new AVRow();
				s_lastId++;
				row.ObjectId = s_lastId.ToString("x24");
				foreach (KeyValuePair<string, object> pair in c_values)
				{
					row.Data[pair.Key] = normalize(pair.Value);
				}
				row.ACL = c_acl == null ? null : c_acl.copy();
				row.Password = c_password;
				rowsOf(c_className).Add(row);
				return row.ObjectId;
			}
		}

		/// <summary>Writes the changed keys (and the ACL or password when given) into an existing row.</summary>
		internal static void updateRow(string c_className, string c_objectId, Dictionary<string, object> c_changes, bool c_setAcl, AVACL c_acl, string c_password)
		{
			lock (s_lock)
			{
				AVRow row = writableRow(c_className, c_objectId);
				object name;
				if (c_className == "_User" && c_changes.TryGetValue("username", out name) && name is string)
				{
					AVRow other = findUser((string)name);
					if (other != null && other != row)
					{
						throw new AVException(AVException.ErrorCode.UsernameTaken, "Username has already been taken.");
					}
				}
				foreach (KeyValuePair<string, object> pair in c_changes)
				{
					row.Data[pair.Key] = normalize(pair.Value);
				}
				if (c_setAcl)
				{
					row.ACL = c_acl == null ? null : c_acl.copy();
				}
				if (!string.IsNullOrEmpty(c_password))
				{
					row.Password = c_password;
				}
			}
		}

		// The row the current user may write; refused when it does not exist or its ACL forbids it.
		static AVRow writableRow(string c_className, string c_objectId)
		{
			AVRow row = findRow(c_className, c_objectId);
			if (row == null)
			{
				throw new AVException(AVException.ErrorCode.ObjectNotFound, "Could not find object " + c_className + " " + c_objectId + ".");
			}
			if (!canWrite(row, currentUserId()))
			{
				throw new AVException(AVException.ErrorCode.OperationForbidden, "Forbidden to write by ACL.");
			}
			return row;
		}

		internal static void deleteRow(string c_className, string c_objectId)
		{
			lock (s_lock)
			{
				AVRow row = writableRow(c_className, c_objectId);
				rowsOf(c_className).Remove(row);
			}
		}

		/// <summary>
		/// The rows of a class that match, oldest first, at most c_limit of them. Rows the current
		/// user may not read are left out unless c_asMaster (as the push service reads them).
		/// </summary>
		internal static List<AVRow> findRows(string c_className, Func<Dictionary<string, object>, bool> c_match, int c_limit, bool c_asMaster)
		{
			List<AVRow> found = new List<AVRow>();
			lock (s_lock)
			{
				foreach (AVRow row in rowsOf(c_className))
				{
					if (found.Count >= c_limit)
					{
						break;
					}
					if ((c_asMaster || canRead(row)) && c_match(row.Data))
					{
						found.Add(row.snapshot());
					}
				}
			}
			return found;
		}

		internal static AVRow getRow(string c_className, string c_objectId)
		{
			lock (s_lock)
			{
				AVRow row = string.IsNullOrEmpty(c_objectId) ? null : findRow(c_className, c_objectId);
				if (row == null || !canRead(row))
				{
					throw new AVException(AVException.ErrorCode.ObjectNotFound, "Could not find object " + c_className + " " + c_objectId + ".");
				}
				return row.snapshot();
			}
		}

		internal static AVRow logIn(string c_username, string c_password)
		{
			lock (s_lock)
			{
				AVRow row = c_username == null ? null : findUser(c_username);
				if (row == null)
				{
					throw new AVException(AVException.ErrorCode.UserNotFound, "Could not find user.");
				}
				if (row.Password != c_password)
				{
					throw new AVException(AVException.ErrorCode.UsernamePasswordMismatch, "The username and password mismatch.");
				}
				return row.snapshot();
			}
		}

		// ---- values ----

		/// <summary>The value types the stand-in stores: what src saves (strings, numbers, bytes) and bool, DateTime.</summary>
		internal static bool isValidValue(object c_value)
		{
			return c_value == null || c_value is string || c_value is bool || c_value is byte[] || c_value is DateTime || isNumber(c_value);
		}

		internal static bool isNumber(object c_value)
		{
			return isIntegral(c_value) || c_value is float || c_value is double || c_value is decimal;
		}

		private static bool isIntegral(object c_value)
		{
			return c_value is int || c_value is long || c_value is short || c_value is byte
				|| c_value is sbyte || c_value is ushort || c_value is uint || c_value is ulong;
		}

		internal static bool isNumberType(Type c_type)
		{
			return c_type == typeof(int) || c_type == typeof(long) || c_type == typeof(float) || c_type == typeof(double)
				|| c_type == typeof(short) || c_type == typeof(byte) || c_type == typeof(decimal)
				|| c_type == typeof(sbyte) || c_type == typeof(ushort) || c_type == typeof(uint) || c_type == typeof(ulong);
		}

		// As the value comes back from the service's JSON.
		internal static object normalize(object c_value)
		{
			if (isIntegral(c_value))
			{
				return Convert.ToInt64(c_value, CultureInfo.InvariantCulture);
			}
			if (isNumber(c_value))
			{
				return Convert.ToDouble(c_value, CultureInfo.InvariantCulture);
			}
			return copyValue(c_value);
		}

		internal static object copyValue(object c_value)
		{
			byte[] bytes = c_value as byte[];
			return bytes == null ? c_value : bytes.Clone();
		}

		internal static bool valuesEqual(object c_a, object c_b)
		{
			if (isNumber(c_a) && isNumber(c_b))
			{
				return compare(c_a, c_b) == 0;
			}
			return Equals(c_a, c_b);
		}

		/// <summary>Orders two numbers, two strings or two dates; null for values of different kinds.</summary>
		internal static int? compare(object c_a, object c_b)
		{
			if (isIntegral(c_a) && isIntegral(c_b))
			{
				return Convert.ToInt64(c_a, CultureInfo.InvariantCulture).CompareTo(Convert.ToInt64(c_b, CultureInfo.InvariantCulture));
			}
			if (isNumber(c_a) && isNumber(c_b))
			{
				return Convert.ToDouble(c_a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(c_b, CultureInfo.InvariantCulture));
			}
			if (c_a is string && c_b is string)
			{
				return string.CompareOrdinal((string)c_a, (string)c_b);
			}
			if (c_a is DateTime && c_b is DateTime)
			{
				return ((DateTime)c_a).CompareTo((DateTime)c_b);
			}
			return null;
		}
	}
}
