/*
 * Sets the logger's minimum level and custom formatter, then logs one multi-line message at each
 * of five levels.
 */
using UnityEngine;

namespace DorviLix
{
	public class TestLog : MonoBehaviour
	{
		void Start ()
		{
			Logger.minimumLevel = LogLevel.FATAL;
			Logger.Formatter = new FormatterCustom ();
			Logger.D ("ohmince\nsalutçavaaaa\nTest DEBUG");
			Logger.F ("ohmince\nsalutçavaaaa\nTest FATAL");
			Logger.E ("ohmince\nsalutçavaaaa\nSALUTTFHZEF");
			Logger.W ("ohmince\nsalutçavaaaa\nouimerci");
			Logger.I ("ohmince\nsalutçavaaaa\nouimerci");
		}
	}
}
