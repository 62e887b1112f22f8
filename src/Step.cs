/*
 * Startup behaviour that switches to the Main scene as soon as it starts; the inspector fields
 * carry headers marking them as test settings.
 */
using System.Collections;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
public class Step : MonoBehaviour
{
    public Text txt_build;

    AsyncOperation async;
    private float progressValue;

    [Header("开启测试")]
    public bool isTestlevel = false;
    [Header("测试关卡")]
    public int testLevel = 0;

    [Header("测试场景")]
    public string testScene;

    public static bool istest = false;

    public static string sceneName;

    void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        // A single-mode load by name: the current scene is unloaded once Main finishes loading, on
        // the next frame.
        SceneManager.LoadScene("Main");
    }

    IEnumerator LoadScene()
    {
        // 异步的方式加载场景
        async = SceneManager.LoadSceneAsync("Main");
        // 阻止当加载完成自动切换
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            if (async.progress < 0.9f)
            {
                progressValue = async.progress;

            }
            else
            {
                progressValue = 1;
            }
            if (progressValue >= 0.9)
            {
                StartCoroutine(OnWaitTime());
            }

            yield return null;
        }
    }
    IEnumerator OnWaitTime()
    {
        yield return new WaitForSeconds(1f);
        MainUI.gcom_main_ui.visible = true;
        MainUI.GetInstance().OnCheckOfflineOpen();

        async.allowSceneActivation = true;
    }
}
