using System;

namespace CatchThePhantom.Core
{

	/// <summary>
	/// This exception is thrown when ever attempt is made to call an unsupperted transition.
	/// <example>
	/// Eg: In game over screen score can't be incremented.
	/// </example>
	/// </summary>
	public class TransitionNotPossibleException : Exception {

		public TransitionNotPossibleException (string message):base(message){}

		/// <summary>
		/// Keeps the failure behind the rejected transition as InnerException, so its stack trace
		/// survives.
		/// </summary>
		public TransitionNotPossibleException (string message, Exception innerException):base(message,innerException){}
	}
}
