using UnityEngine;
using UnityEngine.SceneManagement;

public class AppForce : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this);
        // The screen never dims while this object exists.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Starts the welvabex SDK; this is the main thread, where its native work is dispatched.
        welvabex.SdkLoader.init();
    }

    // 游戏被切换的时候
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // MainUI is only queried in the "Main" scene.
            if (SceneManager.GetActiveScene().name == "Main")
            {
                MainUI.GetInstance().OnCheckOfflineOpen();
            }
        }
        else
        {
            // Save first, then record the offline time, whenever focus is lost.
            JsonSaveData.GetInstance().SaveToString();
            // 设置时间
            TimeManger.OnResetOfflineTime();
        }
    }
}
