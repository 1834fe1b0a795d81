// A stand-in for the LeanCloud SDK and its server, written for this project.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace LeanCloud
{
	/// <summary>
	/// One row of a cloud class. Values set through the indexer are kept on the object and sent
	/// by SaveAsync (only the keys changed since the last save or fetch); the first save gives the
	/// object its ObjectId. Objects that a query or a log-in returns are fresh copies of the rows,
	/// with numbers as the service gives them back (long or double), which Get&lt;T&gt; converts.
	/// Every task returned is already complete: faulted with an AVException when the server
	/// refuses.
	/// </summary>
	public class AVObject
	{
		private readonly object m_mutex = new object();
		private Dictionary<string, object> m_data = new Dictionary<string, object>();
		private HashSet<string> m_dirtyKeys = new HashSet<string>();
		private AVACL m_acl;
		private bool m_aclDirty;

		public AVObject(string className)
		{
			if (string.IsNullOrEmpty(className))
			{
				throw new ArgumentException("An AVObject needs a class name.");
			}
			ClassName = className;
		}

		public string ClassName { get; private set; }

		/// <summary>Null until the object is first saved (or read from the server).</summary>
		public string ObjectId { get; internal set; }

		public AVACL ACL
		{
			get { lock (m_mutex) { return m_acl; } }
			set { lock (m_mutex) { m_acl = value; m_aclDirty = true; } }
		}

		/// <summary>
		/// Reading a key the object does not have throws KeyNotFoundException, as the SDK does.
		/// Values may be null, strings, numbers, bool, DateTime or byte arrays.
		/// </summary>
		public object this[string key]
		{
			get
			{
				lock (m_mutex)
				{
					return m_data[key];
				}
			}
			set
			{
				if (!AVClient.isValidValue(value))
				{
					throw new ArgumentException("Invalid type for value: " + value.GetType());
				}
				lock (m_mutex)
				{
					m_data[key] = value;
					m_dirtyKeys.Add(key);
				}
			}
		}

		public bool ContainsKey(string key)
		{
			lock (m_mutex)
			{
				return m_data.ContainsKey(key);
			}
		}

		public ICollection<string> Keys
		{
			get { lock (m_mutex) { return new List<string>(m_data.Keys); } }
		}

		/// <summary>
		/// The value of key as T: a stored number converts to any number type (int, long, float,
		/// double...), other values must already be a T (a string for Get&lt;string&gt;). A missing
		/// key throws KeyNotFoundException, a value of another kind InvalidCastException.
		/// </summary>
		public T Get<T>(string key)
		{
			object value = this[key];
			if (value is T)
			{
				return (T)value;
			}
			if (value == null && default(T) == null)
			{
				return default(T);
			}
			if (AVClient.isNumber(value) && AVClient.isNumberType(typeof(T)))
			{
				return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
			}
			throw new InvalidCastException("Cannot read " + ClassName + "." + key + " (" + (value == null ? "null" : value.GetType().Name) + ") as " + typeof(T).Name + ".");
		}

		public Task SaveAsync()
		{
			return save(null);
		}

		public Task DeleteAsync()
		{
			if (ObjectId == null)
			{
				return Task.CompletedTask;
			}
			try
			{
				AVClient.deleteRow(ClassName, ObjectId);
			}
			catch (AVException e)
			{
				return Task.FromException(e);
			}
			return Task.CompletedTask;
		}

		// Sends the changed keys: a new row on the first save, else an update of the row.
		internal Task save(string c_password)
		{
			Dictionary<string, object> changes = new Dictionary<string, object>();
			AVACL acl;
			bool aclChanged;
			lock (m_mutex)
			{
				foreach (string key in m_dirtyKeys)
				{
					changes[key] = m_data[key];
				}
				m_dirtyKeys.Clear();
				acl = m_acl;
				aclChanged = m_aclDirty;
				m_aclDirty = false;
			}
			try
			{
				if (ObjectId == null)
				{
					ObjectId = AVClient.insertRow(ClassName, changes, acl, c_password);
				}
				else
				{
					AVClient.updateRow(ClassName, ObjectId, changes, aclChanged, acl, c_password);
				}
			}
			catch (AVException e)
			{
				// Unsent changes stay to be sent by the next save.
				lock (m_mutex)
				{
					m_dirtyKeys.UnionWith(changes.Keys);
					m_aclDirty = m_aclDirty || aclChanged;
				}
				return Task.FromException(e);
			}
			return Task.CompletedTask;
		}

		internal object valueOrNull(string c_key)
		{
			lock (m_mutex)
			{
				object value;
				m_data.TryGetValue(c_key, out value);
				return value;
			}
		}

		internal void loadFrom(AVClient.AVRow c_row)
		{
			lock (m_mutex)
			{
				ObjectId = c_row.ObjectId;
				m_data = new Dictionary<string, object>(c_row.Data);
				m_dirtyKeys.Clear();
				m_acl = c_row.ACL;
				m_aclDirty = false;
			}
		}

		// The object a row of the class is read into.
		internal static AVObject create(string c_className)
		{
			if (c_className == "_User")
			{
				return new AVUser();
			}
			if (c_className == "_Installation")
			{
				return new AVInstallation();
			}
			return new AVObject(c_className);
		}
	}
}
