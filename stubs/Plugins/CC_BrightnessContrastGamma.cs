// Stand-in for Colorful FX's CC_BrightnessContrastGamma image effect: nothing is drawn, it keeps the brightness set.
using UnityEngine;

public class CC_BrightnessContrastGamma : MonoBehaviour
{
    [Range(-100f, 100f)] public float brightness = 0f;
}
