/*
 * Four corridor shape kinds, used to classify corridor pieces by layout.
 */
using UnityEngine;

namespace Obtavik
{
    public enum CORRIDOR_SHAPE
    {
        SIMPLE,
        ANGLE,
        TSHAPE,
        CARREFOUR
    }
}
