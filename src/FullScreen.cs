/*
 * Switches to full screen at the last resolution in Screen.resolutions, which throws if that list
 * is empty.
 */
using UnityEngine;

/// <summary>
/// 游戏全屏
/// </summary>
public class FullScreen : MonoBehaviour
{
    void Awake()
    {
        Resolution[] resolutions = Screen.resolutions;
        Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);
        Screen.fullScreen = true;
    }
}
