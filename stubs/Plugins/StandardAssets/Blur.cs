// Replaces Standard Assets' UnityStandardAssets.ImageEffects.Blur: nothing is rendered, only its enabled state counts.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
    }
}
