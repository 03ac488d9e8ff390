/*
 * Contract for turning a level, timestamp, message and arguments into one string.
 */
using System;

namespace DorviLix
{
	public interface ILoggerFormatter
	{
		string Format ( LogLevel level, DateTime time, string msg, params object[] args );
	}
}
