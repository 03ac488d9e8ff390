/*
 * Stores the four cardinal directions as ints (SOUTH 0, WEST 1, NORTH 2, EAST 3), gives each a
 * name, and returns the opposite direction.
 */
using UnityEngine;

namespace Obtavik
{
	////////// path ELEMENT  //////////

	public static class LevelDirection 
	{
		public const int NORTH = 2;
		public const int SOUTH = 0;
		
		public const int WEST = 1;
		public const int EAST = 3;
		

		public static string GetDirString( int direction )
		{
			switch (direction)
			{
			case (NORTH):
				return "North";
			case (SOUTH):
				return "South";
			case (WEST):
				return "West";
			case (EAST):
				return "East";
			default:
				// Any int outside 0..3 gives "NaDIR".
				return "NaDIR";
			}
		}
		
		/// <summary>
		/// For example InverseDir(WEST = 1) returns EAST = 3. Any value that is not a direction
		/// returns -1.
		/// </summary>
		public static int InverseDir(int direction)
		{
			if(direction == NORTH) return SOUTH;
			if(direction == SOUTH) return NORTH;
			if(direction == WEST) return EAST;
			if(direction == EAST) return WEST;
			return -1;
		}
	}
}
