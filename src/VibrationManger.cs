using UnityEngine;

/// <summary>
/// Vibrates the device while the settings toggle data_vibration_state is on.
/// </summary>
public class VibrationManger
{
    static VibrationManger instance;

    public static VibrationManger GetInstance()
    {
        if (instance == null)
        {
            instance = new VibrationManger();
        }
        return instance;
    }

    public void TriggerVibrate()
    {
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_vibration_state) == 1)
        {
            Handheld.Vibrate();
        }
    }
}
