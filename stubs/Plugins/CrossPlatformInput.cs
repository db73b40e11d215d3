// Stand-in for Unity Standard Assets' CrossPlatformInput: reads the Input stand-in (the host's device).
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) => Input.GetAxis(name);
        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
    }
}
