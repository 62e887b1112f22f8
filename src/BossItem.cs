/*
 * Runs one boss. In the main scene it takes hero hits from evt_attack_boss, saves and shows its
 * health, pays rewards and strikes back at the hero who hit it. When it dies, it plays a death
 * effect, advances the saved boss level for ids under 10, shows a dialog and then destroys itself.
 * When isDelete is set, OnTiaoZhanScene, OnEventAttack and OnBloodCut drive it directly instead,
 * sharing aniState and isAttack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BossItem : MonoBehaviour
{
    public int index_pos;
    public int boss_id;
    public float boss_Total_bldod;
    /// <summary>
    /// Current health. The main-scene path saves it to PlayerPrefs after every hit and shows it on
    /// MainUI's boss bar.
    /// </summary>
    public float boss_blood;
    public float boss_attack;

    public GameObject tagTexTure;
    public bool isDelete;//是否挑战时
    Animator ani;
    public GameObject boss_shouji;

    /// <summary>
    /// Attack calls cycle this 1, 2, 1, 2; state 3 is the hit reaction.
    /// </summary>
    int aniState;
    public string boss_buffs;
    public int hero_pos;
    public GameObject herobar;
    /// <summary>
    /// True from OnTiaoZhanScene until OnEventAttack, so OnBloodCut does not replace the attack
    /// animation with the hit one.
    /// </summary>
    public bool isAttack;
    void Start()
    {
        // The search includes this object itself, and if several children are named headBar, the
        // last one found is kept.
        Transform[] transforms = GetComponentsInChildren<Transform>();
        foreach (Transform item in transforms)
        {
            if (item.name == "headBar")
            {
                herobar = item.gameObject;
            }
        }
        boss_shouji.SetActive(false);
        aniState = 0;
        ani = GetComponent<Animator>();
        if (!isDelete)
        {
            Messenger.AddListener<int, float>(PlayerEvent.evt_attack_boss, OnChangeBlood);
            // After 7 seconds, and every 10 seconds after that, OnActiveDialog shows a dialog
            // while the boss is alive.
            InvokeRepeating("OnActiveDialog",7, 10);
        }
    }

    //调用
    public void OnChangeBlood(int pos, float attack)
    {
        if (!isDelete)
        {
            // The death branch below fires as soon as health reaches zero, so later hits,
            // including those at exactly zero, are dropped.
            if (boss_blood <= 0)
            {
                return;
            }
            hero_pos = pos;
            boss_blood -= attack;
            PlayerPrefs.SetFloat(PlayerDataInfo.data_main_boss_Info, boss_blood);
            MainUI.GetInstance().bossBar.value = boss_blood;
            if (boss_blood <= 0 && this != null)
            {
                MainUI.GetInstance().bossBar.visible = false;

                // The level is read before it is advanced below, so the reward uses the beaten
                // boss's row: at saved level 2 the reward comes from row 2 and the saved level
                // becomes 3.
                int index_level = PlayerPrefs.GetInt(PlayerDataInfo.data_main_boss_level);
                MainUI.GetInstance().OnGoldBox(InitData.cfg_bossData_list[index_level].RewardNumber1.ToString(),attack,"hero");
                // Scaling to zero hides the boss but keeps the object alive for OnWaitGame, which
                // destroys it.
                gameObject.transform.localScale = Vector3.zero;
                GameObject all_boss_siwang = Instantiate(Resources.Load("Effects/boss_siwang", typeof(GameObject)) as GameObject);
                ParticleSystem.MainModule main = all_boss_siwang.GetComponent<BossTexture>().objTexTure.GetComponent<ParticleSystem>().main;
                main.startSize = new ParticleSystem.MinMaxCurve(75, 100);
                all_boss_siwang.GetComponent<BossTexture>().texture = tagTexTure.GetComponent<Renderer>().material.mainTexture as Texture2D;
                all_boss_siwang.transform.localPosition = new Vector3(0, 0, -50);
                all_boss_siwang.transform.localScale = Vector3.one * 100;
                MainUI.GetInstance().OnBossEffect(all_boss_siwang);

                if (boss_id < 10)
                {
                    int index_boss_level = PlayerPrefs.GetInt(PlayerDataInfo.data_main_boss_level);
                    PlayerPrefs.SetInt(PlayerDataInfo.data_main_boss_level, (index_boss_level + 1));

                    StartCoroutine(OnWaitGame());
                }
                else
                {
                    StartCoroutine(OnWaitGame() );
                }

            }
            else
            {
                if (this != null)
                {
                    // On a surviving hit, play the hit particles and animation, pay this level's
                    // reward, then strike back at the hero at pos with boss_attack.
                    boss_shouji.SetActive(true);
                    ani.SetInteger("State", 3);
                    boss_shouji.GetComponent<ParticleSystem>().Play();
                    int index_level = PlayerPrefs.GetInt(PlayerDataInfo.data_main_boss_level);
                    MainUI.GetInstance().OnGoldBox(InitData.cfg_bossData_list[index_level].RewardNumber1.ToString(), attack, "hero");
                    MainUI.GetInstance().OnGoldAdd(InitData.cfg_bossData_list[index_level].RewardNumber1.ToString());
                    StartCoroutine(OnWaitTime(pos, boss_attack));
                }
            }
        }
    }

    IEnumerator OnWaitGame()
    {
        if (this != null)
        {
            // Range with int bounds excludes the upper bound, so ram is 1 to 9 and the extra
            // dialog shows for 7, 8 or 9.
            int ram = UnityEngine.Random.Range(1, 10);
            MainUI.GetInstance().OnDialog(0, 4);
            yield return new WaitForSeconds(3);
            if (boss_id < 10)
            {
                MainUI.GetInstance().OnBossShow(1);
               
                if (ram > 6)
                { 
                    MainUI.GetInstance().OnDialog(0, 1);
               }
            }
            else
            {
                MainUI.GetInstance().OnShowBox(true);
            }
            Destroy(gameObject);
        }
    }


    IEnumerator OnWaitTime(int pos, float attack)
    {
        if (this != null &&  pos != 0)
        {
            ani.speed = 5f;
            // Counting up and wrapping 3 back to 1 alternates the two attack states.
            aniState += 1;
            if (aniState > 2)
            {
                aniState = 1;
            }
            ani.SetInteger("State", aniState);
            yield return new WaitForSeconds(0.2f);
            // The event name is the base attack-hero name with the position appended.
            Messenger.Broadcast(PlayerEvent.evt_attack_hero + pos, pos, attack);
        }
    }

    void OnActiveDialog()
    {
        if (boss_blood > 0)
        {
            MainUI.GetInstance().OnDialog(0, 2);
        }
    }

    /// <summary>
    /// This only acts when isDelete is set: it marks an attack as running and plays the next attack
    /// state at five times speed.
    /// </summary>
    public void OnTiaoZhanScene()
    {
        if (this != null && isDelete )
        {
            isAttack = true;
            aniState += 1;
            if (aniState > 2)
            {
                aniState = 1;
            }
            ani.SetInteger("State", aniState);
            ani.speed = 5f;


        }
    }

    public void OnEventAttack()
    {
        // Restores normal animation speed after the fast attack; the kill tip only shows in the
        // scene named Main.
        if (this != null && hero_pos >= 1)
        {
            ani.speed = 1F;
            if (SceneManager.GetActiveScene().name == "Main")
            {
                MainUI.GetInstance().OnKillHeroTip(hero_pos, boss_attack);
            }
        }
        // In the isDelete fight, reports boss_attack truncated to an int, with type 4, and ends
        // the attack.
        if (isDelete)
        {
            ani.speed = 1F;
            Debug.Log("挑战里面的英雄");
            Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, (int)boss_attack, 4);
          
            isAttack = false;
        }
    }
    /// <summary>
    /// Returns the remaining health, which can be below zero; when isDelete is not set, health
    /// comes back unchanged.
    /// </summary>
    public float OnBloodCut(float cutBlood)
    {
        if (isDelete)
        {
            Debug.Log("  扣血 战斗===" + cutBlood);
            if (!isAttack)
            {
                ani.SetInteger("State", 3);
            }
            boss_blood -= cutBlood;
            // At or below zero, the buff audio stops, background volume returns to 0.17, and the
            // fight ends with the box in XouLieModel or with OnSuccess otherwise.
            if (boss_blood <= 0 )
            {
                if (PlayerController.GetInstance().buff_boss_audio != null)
                {
                    PlayerController.GetInstance().buff_boss_audio.Stop();
                }
               
                PlayerController.GetInstance().backgroun_audio.volume = 0.17F;
                if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.XouLieModel)
                {
                    PlayerController.GetInstance().OnSetBoxActive();
                }
                else
                {
                    PlayerController.GetInstance().OnSuccess();
                }
            }
        }
        return boss_blood;
    }


    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.P))
        {
            ani.SetInteger("State", 3);
        }
    }
}
