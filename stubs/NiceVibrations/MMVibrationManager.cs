// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): there is no device, so a haptic is printed.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Selection,
        Success,
        Warning,
        Failure,
        LightImpact,
        MediumImpact,
        HeavyImpact
    }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type)
        {
            UnityEngine.Debug.Log("Haptic: " + type);
        }
    }
}
