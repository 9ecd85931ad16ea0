// Stand-in for the Standard Assets MotionBlur image effect (UnityStandardAssets.ImageEffects): no rendering here, only its setting.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour
    {
        public float blurAmount;
    }
}
