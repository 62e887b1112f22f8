/*
 * Drives a treasure box in the scene. Start finds three child effect objects by name, hides them,
 * and starts a repeating shake check. Boxes with isMainBox set only shake on a timer and ignore
 * hits. Other boxes count down box_attack_number on each OnAttack call, playing coin particles and
 * a sound until the count reaches zero, then switching the Animator to the open state.
 * OnOpenEffectAnimator replays the coin effect and sound without touching the counter.
 */
using UnityEngine;

public class BaoXiangItem : MonoBehaviour
{
    public int pos_index = 0;
    //当前攻击次数；
    public int box_attack_number = 0;
    //宝箱上级的效果；
    public GameObject shangji_guang;
    //一个个随机掉下类型；
    public GameObject jinbihuishou;
    //爆炸效果；
    public GameObject baoxiang_souji;
    //动画
    Animator ani;
    //是否是批量boss地图
    public bool isMainBox;
    // Use this for initialization
    void Start()
    {
        ani = GetComponent<Animator>();
        // GetComponentsInChildren includes this object's own Transform and skips inactive children
        // by default, so the effect children must be active at Start to be found.
        Transform[] ts = this.GetComponentsInChildren<Transform>();
        foreach (Transform t in ts)
        {
            if (t.name == "shangji_guang")
            {
                shangji_guang = t.gameObject;
            }
            if (t.name == "jinbihuishou")
            {
                jinbihuishou = t.gameObject;
            }
            if (t.name == "baoxiang_souji")
            {
                baoxiang_souji = t.gameObject;
            }
        }
        // A field is only overwritten on a name match, so if no child has that name and nothing
        // was assigned in the Inspector, these SetActive calls throw.
        shangji_guang.SetActive(false);
        jinbihuishou.SetActive(false);
        baoxiang_souji.SetActive(false);

        // The first shake check runs after 1 second, then every 10 seconds.
        InvokeRepeating("OnShake", 1, 10);
    }

    void OnShake()
    {
        if (isMainBox && this != null)
        {
            ani.SetInteger("State", 2);
        }
    }

    public void OnAttack()
    {
        if (!isMainBox)
        {
            box_attack_number--;
            // With box_attack_number at 3, the first two hits play coins and the third opens the
            // box; further hits push the count below zero and replay the open step.
            if (box_attack_number <= 0)
            {
                // 进行宝箱打开动画
                ani.SetInteger("State", 1);

                shangji_guang.SetActive(true);
                shangji_guang.GetComponent<ParticleSystem>().Play();
            }
            else
            {

                jinbihuishou.SetActive(true);
                jinbihuishou.GetComponent<ParticleSystem>().Play();

                baoxiang_souji.SetActive(true);
                baoxiang_souji.GetComponent<ParticleSystem>().Play();

                // 播放音乐
                AudioSource coinAudio = Instantiate(Resources.Load("Audios/baoxiang-jinbi", typeof(AudioSource))) as AudioSource;
                coinAudio.Play();
            }
        }
    }
    //### --- 批量boss解锁效果 -----###
    // 动画结束效果
    public void OnOpenEffectAnimator()
    {
        jinbihuishou.SetActive(true);
        jinbihuishou.GetComponent<ParticleSystem>().Play();
        // 播放音乐
        AudioSource coinAudio = Instantiate(Resources.Load("Audios/baoxiang-jinbi", typeof(AudioSource))) as AudioSource;
        coinAudio.Play();
    }
}
