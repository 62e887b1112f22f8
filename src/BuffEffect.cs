/*
 * Handles a buff on tile buff_pos that fires when the player stands on the tile just before it. On
 * evt_buff_effect, the buff hides itself, spawns buff_effect halfway to the player, and 0.3
 * seconds later applies the stored attack count through OnLianXueGongJi and destroys itself.
 * OnDelete instead plays the preloaded explosion and hides the buff UI.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BuffEffect : MonoBehaviour
{
    public int buff_pos;
    public int attack_need_Number;
    public int attack_number;
    private int _attack_number;
    public GameObject buff_effect;
    public int indexEffect;
    public string buss_str;
    AudioSource baozha_clip;
    GameObject baozha_effect;
    void Start()
    {
        // A snapshot taken at Start, so later changes to attack_number do not change the count
        // that gets applied.
        _attack_number = attack_number;
        Messenger.AddListener(PlayerEvent.evt_buff_effect, OnOpenEffect);
        // The explosion sound and effect are made up front, then stopped and hidden at the buff's
        // position, so OnDelete only has to play and show them.
        baozha_clip = Instantiate(Resources.Load("Audios/zhadan_clip", typeof(AudioSource))) as AudioSource;
        baozha_clip.Stop();

        baozha_effect = Instantiate(Resources.Load("Effects/ZhaDanEffect", typeof(GameObject))) as GameObject;


        baozha_effect.transform.localPosition = transform.position;
        baozha_effect.SetActive(false);
    }

    void OnOpenEffect()
    {
        // For buff_pos 5, this runs only when the player's index is 4.
        if (this != null && PlayerController.GetInstance().s_index_pos == buff_pos - 1)//上一个判断
        {
            // Untagging and scaling to zero hide the buff at once while the delayed coroutine
            // still runs.
            gameObject.tag = "Untagged";
            gameObject.transform.localScale = Vector3.zero;
            Debug.Log("indexEffect== " + indexEffect + "  buff_pos=  " + buff_pos + "  attack_number= " + attack_number);
            Vector3 middle = (PlayerController.GetInstance().u_player.transform.position + this.transform.position) / 2;
            Destroy(Instantiate(buff_effect, middle, transform.rotation),2);
            StartCoroutine(OnYanChiDel());
            
        }
    }

    IEnumerator OnYanChiDel()
    {
        yield return new WaitForSeconds(0.3f);
        if (PlayerController.GetInstance().buff_boss_audio != null)
        {
            PlayerController.GetInstance().buff_boss_audio.Stop();
        }
       
        PlayerController.GetInstance().backgroun_audio.volume = 0.17F;
        PlayerController.GetInstance().OnLianXueGongJi(_attack_number);
        // The explosion made in Start is only used by OnDelete.
        Destroy(baozha_clip.gameObject);
        Destroy(baozha_effect);
        Destroy(gameObject);
    }

    #region 清除buff
    public void OnDelete()
    {
        baozha_clip.Play();
        Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, 0, 5);
        baozha_effect.SetActive(true);
        
        Destroy(baozha_clip.gameObject, 3f);
        Destroy(baozha_effect, 3f);
        MainUI.gcom_buffUI.Hide();
        // The explosion plays either way, but the buff object is only removed when the player is
        // on the tile before it.
        if (PlayerController.GetInstance().s_index_pos == buff_pos - 1)
        {
            gameObject.transform.localScale = Vector3.zero;
            Destroy(gameObject);
        }
    }
    #endregion



    private void OnDisable()
    {
        if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.FanYingModel)
        {
            // Broadcasts only while a listener for the model-change event is registered.
            if (Messenger.eventTable.ContainsKey(PlayerEvent.evt_lilian_model_change_btn))
            {
                Debug.Log("   OnDisable  --------------------------------------   ");
                Messenger.Broadcast(PlayerEvent.evt_lilian_model_change_btn, 0.3f);
            }
        }
    }

    public void OnPlayShouJi()
    {
        transform.DOShakePosition(0.1f,1f, 10, 90f, false, true);
    }
}
