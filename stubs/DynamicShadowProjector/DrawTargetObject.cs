// Stand-in for the dynamic shadow projector's DrawTargetObject: the component that draws the shadow of a target
// object into its projector. There is no renderer: it keeps the target.
using UnityEngine;

namespace DynamicShadowProjector
{
    public class DrawTargetObject : MonoBehaviour
    {
        public Transform target;
    }
}
