/*
 * Sets up one ground segment. Awake scans its direct children, keeps the one named di_pos, and
 * turns every child tagged fu_tag into a DestroyIt Destructible with a debris effect. It also
 * hides each object listed to appear later, then subscribes to the object-move event. When that
 * event fires and this segment's name matches the player's next position, each GoMove entry is
 * tweened with DOTween to its target position or rotation, and its hidden object is shown.
 * OnBaoZha damages every registered piece and, for buff segments, spawns a star effect at the
 * segment.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DestroyIt;

/// <summary>
/// 地面伤害物体
/// </summary>
public class DiMianItem : MonoBehaviour
{
    [Header("地面的位置")]
    public GameObject u_group_pos;
    [Header("###--- 物体移动 --------###")]
    //移动物体的数量
    [Header("移动物体数量")]
    public List<GoMove> goMove_list;

    public bool isbuff = false;

    [Header("可以站住的墩子")]
    public int pos_index = 0;
    [Header("爆炸的漂浮物体")]
    public List<GameObject> u_baoZha_obj = new List<GameObject>();

    void Awake()
    {
        // Only direct children are scanned, so deeper descendants named di_pos or tagged fu_tag
        // are ignored.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "di_pos")
            {
                u_group_pos = transform.GetChild(i).gameObject;
            }
            if (transform.GetChild(i).gameObject.tag == "fu_tag")
            {
                // The debris prefab number is the digits found in the first three characters of
                // the first material's name. For example, a material named "12_stone" gives "12_",
                // then "12", which loads Default_Particles/Small Pieces12. A name shorter than
                // three characters makes Substring throw.
                string pieceNumber = transform.GetChild(i).gameObject.GetComponent<Renderer>().materials[0].name.Substring(0, 3);
                pieceNumber = System.Text.RegularExpressions.Regex.Replace(pieceNumber, "[^0-9]+", string.Empty);
                Destructible dest = transform.GetChild(i).gameObject.AddComponent<Destructible>();
                // OnBaoZha applies 60 damage, well above these 10 hit points.
                dest.totalHitPoints = 10;
                GameObject prefabToInstantiate = Resources.Load("Default_Particles/Small Pieces" + pieceNumber, typeof(GameObject)) as GameObject;
                dest.damageEffects = new List<DamageEffect>();
                DamageEffect newEffect = new DamageEffect
                {
                    TriggeredAt = 5,
                    Offset = Vector3.zero,
                    Rotation = Vector3.zero,
                    Prefab = prefabToInstantiate,
                    GameObject = null,
                    HasStarted = false,
                    HasTagDependency = false,
                    TagDependency = Tag.Metal,
                    UnparentOnDestroy = true,
                    StopEmittingOnDestroy = false
                };
                dest.damageEffects.Add(newEffect);
                dest.useFallbackParticle = false;

                dest.centerPointOverride = new Vector3(0,0,0);

                u_baoZha_obj.Add(transform.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < goMove_list.Count; i++)
        {
            if (goMove_list[i].needActive)
            {
                // needActive objects start hidden and are only shown again by OnObjectMove.
                goMove_list[i].needActive.SetActive(false);
            }
        }
        Messenger.AddListener(PlayerEvent.evt_gameobject_move, OnObjectMove);
    }

    // Use this for initialization
    void Start()
    {
    }

    private void OnObjectMove()
    {
        // The this != null check covers the listener firing after the object was destroyed. The
        // name check limits the reaction to the segment one past the player's index; for example,
        // s_index_pos 2 matches only "di3".
        if (this != null && goMove_list.Count > 0 && gameObject.name == "di" + (PlayerController.GetInstance().s_index_pos + 1))
        {
            for (int i = 0; i < goMove_list.Count; i++)
            {
                if (goMove_list[i].go && goMove_list[i].indexType == IndexType.move)
                {
                    goMove_list[i].go.DOLocalMove(goMove_list[i].tarVec, goMove_list[i].move_time);
                }
                else if (goMove_list[i].go && goMove_list[i].indexType == IndexType.rotate)
                {
                    goMove_list[i].go.DOLocalRotate(goMove_list[i].tarVec, goMove_list[i].move_time, RotateMode.Fast);
                }

              if (goMove_list[i].needActive)
                {
                    goMove_list[i].needActive.SetActive(true);
                }
            }
        }
    }

    public void OnBaoZha()
    {
        for (int i = 0; i < u_baoZha_obj.Count; i++)
        {
            u_baoZha_obj[i].GetComponent<Destructible>().ApplyDamage(60);
        }
        if (isbuff)
        {
            Debug.Log("<color=red>收集能量</color>");
            GameObject hitEffect = Instantiate(Resources.Load("Effects/buff_xingxing", typeof(GameObject)) as GameObject);
            hitEffect.transform.position = transform.position;
        }
    }



    private void OnDisable()
    {
    }
}
