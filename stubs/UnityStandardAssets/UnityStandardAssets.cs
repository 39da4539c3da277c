// Stand-in for Unity's Standard Assets: the image effects (components with only enabled; nothing
// is rendered) and CrossPlatformInput's virtual axes, which keep the values their inputs give.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : MonoBehaviour { }
    public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }
    public class Antialiasing : MonoBehaviour { }
    public class BloomOptimized : MonoBehaviour { }
    public class Grayscale : MonoBehaviour { }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, VirtualAxis> _axes = new Dictionary<string, VirtualAxis>();

        public class VirtualAxis
        {
            public string name;
            public float GetValue;

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public void Update(float value)
            {
                GetValue = value;
            }
        }

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            _axes[axis.name] = axis;
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            _axes.Remove(name);
        }

        public static bool AxisExists(string name)
        {
            return _axes.ContainsKey(name);
        }

        /// <summary>The axis's value, 0 while no input has registered it.</summary>
        public static float GetAxis(string name)
        {
            VirtualAxis axis;
            return _axes.TryGetValue(name, out axis) ? axis.GetValue : 0;
        }
    }
}
