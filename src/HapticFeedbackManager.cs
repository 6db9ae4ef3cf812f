/*
 * Three shared static triggers cover light impact, medium impact and the success notification.
 * Each builds a style string and pulses HapticDevice only while the saved haptic flag is on, and
 * that flag defaults to on. Each trigger reads the flag through Instance, so firing one before the
 * manager exists creates it.
 */
using Core.Utils;

/// <summary>
/// Haptic pulses through the device's motor while haptics are on; the setting is saved.
/// </summary>
public class HapticFeedbackManager : MonoSingleton<HapticFeedbackManager>
{
    private const string HAPTIC_ENABLED = "HAPTIC_ENABLED";

    public class HapticImpact
    {
        private readonly string m_style;

        public HapticImpact(string style)
        {
            m_style = style;
        }

        public void Trigger()
        {
            if (Instance.HapticEnabled)
            {
                HapticDevice.Pulse("impact " + m_style);
            }
        }
    }

    public class HapticNotifier
    {
        public enum Type
        {
            SUCCESS = 0
        }

        public void Trigger(Type type)
        {
            if (Instance.HapticEnabled)
            {
                // SUCCESS becomes "notification success": the lower-cased enum name follows the
                // prefix.
                HapticDevice.Pulse("notification " + type.ToString().ToLowerInvariant());
            }
        }
    }

    public static HapticImpact LIGHT_IMPACT_HAPTIC = new HapticImpact("light");
    public static HapticImpact MEDIUM_IMPACT_HAPTIC = new HapticImpact("medium");
    public static HapticNotifier NOTIFICATION_HAPTIC = new HapticNotifier();

    public bool HapticEnabled
    {
        get { return SaveDataManager.GetBool(HAPTIC_ENABLED, true); }
    }

    public bool DeviceSupportsHaptic()
    {
        return HapticDevice.IsSupported;
    }

    public void SetHapticEnable(bool enable)
    {
        SaveDataManager.SetBool(HAPTIC_ENABLED, enable);
    }
}
