// Stand-in for the Merge headset SDK's MergeCameraController: the marker on the head pivot of a headset camera rig.
using UnityEngine;

namespace Merge
{
    public class MergeCameraController : MonoBehaviour
    {
    }
}
