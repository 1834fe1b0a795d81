// A stand-in for the LeanCloud SDK and its server, written for this project.

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LeanCloud
{
	/// <summary>
	/// A query on one class. As in the SDK a query is immutable: each Where... and Limit returns
	/// a new query with the condition added, and leaves this one as it was. Conditions are ANDed
	/// and follow the service: numbers compare by value whatever their type, strings ordinally;
	/// WhereNotEqualTo also matches rows without the key, the other conditions do not. FindAsync
	/// gives the matching rows the current user may read, oldest first, at most the limit
	/// (100 unless set, 1000 at most), each as a fresh object.
	/// </summary>
	public class AVQuery<T> where T : AVObject
	{
		private readonly string m_className;
		private readonly List<Func<Dictionary<string, object>, bool>> m_conditions;
		private readonly int m_limit;

		public AVQuery(string className)
		{
			m_className = className;
			m_conditions = new List<Func<Dictionary<string, object>, bool>>();
			m_limit = AVClient.c_defaultLimit;
		}

		private AVQuery(AVQuery<T> c_from, Func<Dictionary<string, object>, bool> c_condition, int c_limit)
		{
			m_className = c_from.m_className;
			m_conditions = new List<Func<Dictionary<string, object>, bool>>(c_from.m_conditions);
			if (c_condition != null)
			{
				m_conditions.Add(c_condition);
			}
			m_limit = c_limit;
		}

		public string ClassName
		{
			get { return m_className; }
		}

		public AVQuery<T> WhereEqualTo(string key, object value)
		{
			object wanted = AVClient.normalize(value);
			return with(row => { object v; return row.TryGetValue(key, out v) && AVClient.valuesEqual(v, wanted); });
		}

		public AVQuery<T> WhereNotEqualTo(string key, object value)
		{
			object unwanted = AVClient.normalize(value);
			return with(row => { object v; return !row.TryGetValue(key, out v) || !AVClient.valuesEqual(v, unwanted); });
		}

		public AVQuery<T> WhereLessThanOrEqualTo(string key, object value)
		{
			object bound = AVClient.normalize(value);
			return with(row => { object v; return row.TryGetValue(key, out v) && AVClient.compare(v, bound) <= 0; });
		}

		public AVQuery<T> WhereGreaterThanOrEqualTo(string key, object value)
		{
			object bound = AVClient.normalize(value);
			return with(row => { object v; return row.TryGetValue(key, out v) && AVClient.compare(v, bound) >= 0; });
		}

		public AVQuery<T> Limit(int count)
		{
			return new AVQuery<T>(this, null, Math.Max(0, Math.Min(count, AVClient.c_maxLimit)));
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return Task.FromResult<IEnumerable<T>>(find(m_limit, false));
		}

		/// <summary>The row with that object id; faulted (ObjectNotFound) for an unknown or empty id.</summary>
		public Task<T> GetAsync(string objectId)
		{
			AVClient.AVRow row;
			try
			{
				row = AVClient.getRow(m_className, objectId);
			}
			catch (AVException e)
			{
				return Task.FromException<T>(e);
			}
			return Task.FromResult(toObject(row));
		}

		// c_asMaster: every match, readable or not (the push service's view).
		internal List<T> find(int c_limit, bool c_asMaster)
		{
			List<T> results = new List<T>();
			foreach (AVClient.AVRow row in AVClient.findRows(m_className, matches, c_limit, c_asMaster))
			{
				results.Add(toObject(row));
			}
			return results;
		}

		private bool matches(Dictionary<string, object> c_row)
		{
			foreach (Func<Dictionary<string, object>, bool> condition in m_conditions)
			{
				if (!condition(c_row))
				{
					return false;
				}
			}
			return true;
		}

		private AVQuery<T> with(Func<Dictionary<string, object>, bool> c_condition)
		{
			return new AVQuery<T>(this, c_condition, m_limit);
		}

		private T toObject(AVClient.AVRow c_row)
		{
			AVObject obj = AVObject.create(m_className);
			obj.loadFrom(c_row);
			return (T)obj;
		}
	}
}
