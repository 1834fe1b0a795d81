// A stand-in for the LeanCloud SDK and its server, written for this project.

using System;
using System.Collections.Generic;

namespace LeanCloud
{
	/// <summary>
	/// Who may read and write a row. A new ACL allows no one. The stand-in's server lets a row
	/// with an ACL be read (found, fetched) only when PublicReadAccess is set, and be saved or
	/// deleted only while the current user is one given write access. A row saved without an ACL
	/// may be read and written by anyone.
	/// </summary>
	public class AVACL
	{
		private bool m_publicRead;
		private HashSet<string> m_writers = new HashSet<string>();

		public bool PublicReadAccess
		{
			get { return m_publicRead; }
			set { m_publicRead = value; }
		}

		public void SetWriteAccess(AVUser user, bool allowed)
		{
			if (user == null || user.ObjectId == null)
			{
				throw new ArgumentException("Cannot set access for an unsaved user or a null user.");
			}
			if (allowed)
			{
				m_writers.Add(user.ObjectId);
			}
			else
			{
				m_writers.Remove(user.ObjectId);
			}
		}

		internal bool allowsRead()
		{
			return m_publicRead;
		}

		internal bool allowsWrite(string c_userId)
		{
			return c_userId != null && m_writers.Contains(c_userId);
		}

		internal AVACL copy()
		{
			AVACL acl = new AVACL();
			acl.m_publicRead = m_publicRead;
			acl.m_writers = new HashSet<string>(m_writers);
			return acl;
		}
	}
}
