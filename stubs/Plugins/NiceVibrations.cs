// Stand-in for MoreMountains.NiceVibrations (haptics plug-in): records the haptics asked for, nothing vibrates.
using System.Collections.Generic;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { LightImpact }

    public static class MMVibrationManager
    {
        public static readonly List<HapticTypes> Played = new List<HapticTypes>();
        public static bool iOSHapticsInitialized;

        public static void Haptic(HapticTypes type) { Played.Add(type); }
        public static void iOSInitializeHaptics() { iOSHapticsInitialized = true; }
        public static void iOSReleaseHaptics() { iOSHapticsInitialized = false; }
    }
}
