/*
 * Quits the application when Escape is pressed twice within half a second. The first press only
 * opens a 0.5-second window; when it lapses the state resets, so the next press starts over. The
 * object persists across scene loads.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour
{

    private bool fading = false;
    private float startFadingTimep = 0f;
    private float time_f = 0;

    private void Start()
    {
        time_f = 0;
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (startFadingTimep == 0f)
            {
                startFadingTimep = Time.time;
                fading = true;
            }
            else
            {
                Application.Quit();
            }
        }
        if (fading)
        {
            time_f += Time.deltaTime;
            if (time_f > 0.5f)
            {
                startFadingTimep = 0f;
                time_f = 0f;
                fading = false;
            }
        }
    }
}
