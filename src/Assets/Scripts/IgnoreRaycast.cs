/*
 * Rejects every raycast location, so UI raycasts pass through this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelbeLor.Library
{
    public class IgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
    {
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return false;
        }
    }
}
