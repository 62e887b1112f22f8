/*
 * Keeps a static instance set in Awake. OnCameraMove with type 1 resumes all DOTween tweens and
 * moves the object to pos over 0.3 seconds; other types do nothing.
 */
using DG.Tweening;
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    private static CameraMove instance;
    public static CameraMove GetInstance()
    {
        return instance;
    }
    void Awake()
    {
        instance = this;
    }
    public void OnCameraMove(int indexType, Vector3 pos)
    {
        if (indexType == 1)
        {
            DOTween.PlayAll();
            gameObject.transform.DOMove(pos, 0.3f).OnComplete(() =>
            {

            });


        }



    }

}
