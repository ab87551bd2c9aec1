// Stand-in for Unity's standard image effect Bloom: the glow a camera draws around bright parts of the picture,
// as strong as bloomIntensity while enabled. There is no renderer: it keeps the settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : MonoBehaviour
    {
        public float bloomIntensity = 0.5f;
    }
}
