namespace DorviLix
{
	/// <summary>
	/// Logging Level.
	/// </summary>
	public enum LogLevel
	{
		/// <summary>
		/// Ordered from most to least verbose; NONE is last.
		/// </summary>
		DEBUG,
		VERBOSE,
		INFO,
		WARNING,
		ERROR,
		FATAL,
		NONE
	}
}
