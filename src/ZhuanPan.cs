/*
 * In Awake, finds the child named di_pos, then checks whether this object or any descendant has a
 * MeshRenderer. If one does, it sets pos_index to 1 and places a guangbiao instance at di_pos,
 * except when this object is named di1. Otherwise it sets pos_index to 0 and places one randomly
 * chosen yuanpen prefab there.
 */
using System;
using UnityEngine;

public class ZhuanPan : MonoBehaviour
{
    [Header("可以站住的墩子")]
    public int pos_index = 0;
    public int pos_dunzi = 0;
    public GameObject u_group_pos;

    public GameObject guangbiao;
    private void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // If several children have this name, the last one found is kept. If none does, the
            // spawns below use whatever u_group_pos already held.
            if (transform.GetChild(i).name == "di_pos")
            {
                u_group_pos = transform.GetChild(i).gameObject;
            }
        }
        if (isHaveMesh())
        {
            pos_index = 1;
            if (transform.name != "di1")
            {
                guangbiao = Instantiate(Resources.Load("yuanpen/guangbiao", typeof(GameObject)) as GameObject);
                guangbiao.transform.position = u_group_pos.transform.position;
            }
        }
        else
        {
            pos_index = 0;

            // Random.Range with int arguments excludes the upper bound, so the suffix is 1 through
            // 10.
            GameObject pig = Instantiate(Resources.Load("yuanpen/Scenes2/yuanpen" + UnityEngine.Random.Range(1, 11), typeof(GameObject)) as GameObject);
            pig.transform.position = u_group_pos.transform.position;
        }
    }
    bool isHaveMesh()
    {
        if (GetComponent<MeshRenderer>())
        {
            return true;
        }
        else
        {
            // GetComponentsInChildren also returns this object's own Transform, so the root is
            // checked again here along with every descendant.
            Transform[] ts = GetComponentsInChildren<Transform>();
            foreach (var item in ts)
            {
                if (item.GetComponent<MeshRenderer>())
                {
                    return true;
                }
            }
            return false;
        }
    }
    private void Update()
    {
    }
}
