/*
 * Serializable inspector record for one animated object: the transform to tween, the
 * move-or-rotate choice, the target vector, an object to show, and the duration.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 需要移动的物体
/// </summary>
[System.Serializable]
public class GoMove
{
    [Header("需要运动的物体")]
    public Transform go;
    [Header("运动方式 0移动  1旋转")]
    public IndexType indexType;
    [Header("最终位置")]
    public Vector3 tarVec;
    [Header("需要显示物体")]
    public GameObject needActive;
    [Header("运动时间")]
    public float move_time = 2;
}
