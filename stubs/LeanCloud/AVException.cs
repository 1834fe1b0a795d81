// A stand-in for the LeanCloud SDK and its server, written for this project.

using System;

namespace LeanCloud
{
	/// <summary>
	/// The error a faulted task carries (inside its AggregateException) when the stand-in's server
	/// refuses a request; the codes are the service's.
	/// </summary>
	public class AVException : Exception
	{
		public enum ErrorCode
		{
			ObjectNotFound = 101,
			OperationForbidden = 119,
			UsernameMissing = 200,
			PasswordMissing = 201,
			UsernameTaken = 202,
			UsernamePasswordMismatch = 210,
			UserNotFound = 211
		}

		public AVException(ErrorCode code, string message) : base(message)
		{
			Code = code;
		}

		public ErrorCode Code { get; private set; }
	}
}
