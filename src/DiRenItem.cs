/*
 * Drives one enemy on tile index_pos that attacks the player. On evt_attack_die_diren, an enemy
 * whose tile the player has reached puts the player back on the player's tile and stops its own
 * tweens. The enemy on the next tile starts an attack loop instead: wait _actTime, fly along an
 * arc to the player, play a blood effect and sound, send mode-dependent damage, knock the player
 * back, return home, and repeat while active and while the player has health.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DiRenItem : MonoBehaviour
{
    public int index_pos;
    public float _actTime;

    void Start()
    {
        Messenger.AddListener(PlayerEvent.evt_attack_die_diren, OnDiRenState);
        OnGetAttAckTime();
    }

    void OnGetAttAckTime()
    {
        if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.XouLieModel)
        {
            // The stored level minus one is the config row; with no stored level this is -1, and
            // the wait falls back to 1 second.
            int guankaInt = PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) - 1;

            // Levels past 1000 fold into rows 501 to 1000: 1203 gives 500 + 203 = 703, and 1500,
            // an exact multiple of 500, gives 1000.
            if (guankaInt > 1000)
            {
                guankaInt = 500 + (guankaInt % 500 == 0 ? 500 : guankaInt % 500);
            }
            _actTime = guankaInt < 0 ? 1 : InitData.cfg_levelData_list[guankaInt].ActTime;
        }
        else
        {
            _actTime = PlayerPrefs.GetFloat(PlayerDataInfo.data_xulie_times);
        }
    }




    void OnDiRenState()
    {
        if (this != null)
        {
            // The player's position is reset to its own tile's group position plus s_vec3.
            if (PlayerController.GetInstance().s_index_pos >= (index_pos))
            {
                PlayerController.GetInstance().u_player.transform.position = (PlayerController.GetInstance().u_di_list[PlayerController.GetInstance().s_index_pos].GetComponent<DiMianItem>().u_group_pos.transform.position + PlayerController.GetInstance().s_vec3);
                transform.DOKill(false);
            }
            else if (PlayerController.GetInstance().s_index_pos + 1 == (index_pos) && PlayerController.atplayerXue > 0)
            {
                // Only the enemy on the tile right after the player attacks, and only while player
                // health is above zero.
                StartCoroutine(OnAttackPlay());
            }
        }
    }

    #region 伤人 返回角色
    IEnumerator OnAttackPlay()
    {
        if (this != null)
        {
            yield return new WaitForSeconds(_actTime);

            Vector3[] move_pos = new Vector3[3];
            move_pos[0] = transform.position;
            Vector3 middle_pos = PlayerController.GetInstance().u_player.transform.position + transform.position;
            // The middle waypoint is the midpoint raised by the enemy's own height: with the enemy
            // at y 2 and the player at y 0, it sits at y 1 + 2 = 3.
            move_pos[1] = middle_pos / 2 + new Vector3(0, transform.position.y, 0); ;
            move_pos[2] = PlayerController.GetInstance().u_player.transform.position;

            // The path is speed-based at 50 units per second, so travel time grows with distance.
            transform.DOPath(move_pos, 50f, PathType.Linear, PathMode.Full3D, 10).SetSpeedBased().OnComplete(() =>
              {
                  if (this != null)
                  {
                      GameObject go_huXue = Instantiate(Resources.Load("Effects/diaoxue", typeof(GameObject)) as GameObject);
                      go_huXue.transform.SetParent(PlayerController.GetInstance().u_player.transform);
                      go_huXue.transform.position = PlayerController.GetInstance().u_player.transform.position;
                      go_huXue.transform.localScale = Vector3.one * 1.2f;

                      AudioSource audio1 = Instantiate(Resources.Load("Audios/shiWu_clip", typeof(AudioSource))) as AudioSource;
                      audio1.Play();
                      Destroy(audio1.gameObject, 3);

                      OnAttackHero();
                      PlayerController.attack_Number = 0;

                      // The knockback target is 3 units behind the player's facing; after it, the
                      // player snaps back to its tile position.
                      Vector3 knockBackPos = move_pos[2] - PlayerController.GetInstance().u_player.transform.forward.normalized * 3.0F;
                      PlayerController.GetInstance().u_player.transform.DOLocalMove(knockBackPos, 0.15F).OnComplete(() =>
                       {
                           PlayerController.GetInstance().u_player.transform.position = (PlayerController.GetInstance().u_di_list[PlayerController.GetInstance().s_index_pos].GetComponent<DiMianItem>().u_group_pos.transform.position + PlayerController.GetInstance().s_vec3);
                       });
                      DOVirtual.DelayedCall(0.1f, () =>
                        {
                            Destroy(go_huXue, 3);
                            // Back at its start, the enemy attacks again after another _actTime
                            // while it is active and the player has health left.
                            if (this != null)
                            {
                                transform.position = move_pos[0];
                                if (gameObject.activeSelf && PlayerController.atplayerXue > 0)
                                {
                                    StartCoroutine(OnAttackPlay());
                                }
                            }
                        });
                  }
              });
        }
    }

    void OnAttackHero()
    {
        // Damage is sent with type 0 and depends on the mode. FanYingModel sends stored hero
        // health divided by 2.9 (290 gives 100). JiShuModel and DanShouModel send 80% of it (290
        // gives 232). HuDunModel sends 0, and other modes send the level's monster attack.
        if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.FanYingModel)
        {
            int heroId = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_id);
            // The health key is the base key with the hero id plus 1000 appended.
            float _allBlood = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (heroId + 1000));

            Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, (int)(_allBlood / 2.9f), 0);
        }
        else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.JiShuModel || MainUI.GetInstance().liLian_Model == EnumLiLianModel.DanShouModel)
        {
            int heroId = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_id);
            float _allBlood = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (heroId + 1000));
            Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, (int)(_allBlood * 0.8f), 0);
        }
        else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.HuDunModel)
        {
            Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, 0, 0);
        }
        else
        {
            float attack = MathChange.OnGetGuaiWuAttack(PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka));
            Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, (int)attack, 0);
        }
    }

    #endregion
}
