/*
 * A Room that also keeps a horizontal or vertical orientation and the two rooms it joins, all
 * fixed by the constructor, which passes the rectangle on to Room.
 */
using DorviLix;
using UnityEngine;

namespace Obtavik
{
    public class Corridor: Room
    {
        Room r1; //from
        Room r2; //to
        public enum CORRIDOR_ORIENTATION
        {
            HORIZONTAL, VERTICAL
        }
        public CORRIDOR_ORIENTATION orientation;

        public Corridor(Rect rect, CORRIDOR_ORIENTATION _o, Room _r1, Room _r2) : base(rect)
        {
            orientation = _o;
            r1 = _r1;
            r2 = _r2;
        }
    } 
}
