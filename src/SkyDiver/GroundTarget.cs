/*
 * Holds a Transform reference exposed for assignment in the editor.
 */
using UnityEngine;
namespace SkyDiver
{
    public class GroundTarget : MonoBehaviour {
        public Transform target;
    }
}
