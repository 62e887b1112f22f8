/*
 * Drives one battle. Start collects the scene's tiles, enemies, buffs, boss and box, spawns the
 * chosen hero on the first tile and shows GameFireUI. Taps arrive through OnClickLeftJump and
 * OnClickRightAttack, which feed letters to OnBuffClick instead while BuffUI is showing. After
 * each move or kill, isCheckHaveMan looks at the tile ahead, setting at_diren and possibly opening
 * a buff sequence; a completed sequence later leads to the OnLianXue chain attack. OnSuccess,
 * OnGameFail and OnGameFuHuo open the end windows, and OnGameOver sets isOver so later taps and
 * checks return early.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Battle controller, one per battle scene. It walks the hero along the tiles di1..diN, resolves
/// jump/attack taps against the enemy, boss or box on the next tile, runs the buff tap sequences
/// and opens the battle windows, each kept in its MainUI slot and reused.
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, so GetInstance returns the most recently awoken controller.
    /// </summary>
    static PlayerController instance;
    public static float atplayerXue;//英雄当前血量 GameFireUI每帧写入
    /// <summary>
    /// Start resets it to 0, and OnAttack raises it once per enemy killed; boss and box hits do not
    /// count.
    /// </summary>
    public static int attack_Number;//连击数
    /// <summary>
    /// Start clears it, and while BuffUI shows and it is false, both buttons ignore taps.
    /// </summary>
    public static bool isBuffOnOrOff;//buff序列是否接受点击

    public GameObject[] u_di_list;//路径 di1..diN
    /// <summary>
    /// Index into u_di_list. It starts at 0 and only OnJump raises it, one step at a time, never
    /// past the last tile.
    /// </summary>
    public int s_index_pos;//英雄所在的地面
    public Vector3 s_vec3;//英雄相对 di_pos 的偏移
    public GameObject u_player;
    /// <summary>
    /// Null means the next tile is free and only jumping works; non-null means only attacking
    /// works.
    /// </summary>
    public GameObject at_diren;//下一格挡路的敌人、boss或宝箱
    /// <summary>
    /// Matched by prefix against buff_str as letters arrive.
    /// </summary>
    public string targe_buff;//目标序列 a攻击 j跳跃
    public string buff_str;//已输入序列
    /// <summary>
    /// Once true, OnGetDiRen no longer returns the box, so it can't be hit again.
    /// </summary>
    public bool isBossBox;//打开了boss宝箱
    public AudioSource buff_boss_audio;
    public AudioSource backgroun_audio;

    List<DiRenItem> diren_list;
    List<BuffEffect> buff_list;
    BossItem boss;
    BaoXiangItem box;
    Vector3 camera_vec3;
    /// <summary>
    /// Set only by OnGameOver. The public entry points return early once it is true, so the end
    /// windows open just once.
    /// </summary>
    bool isOver;
    /// <summary>
    /// True while OnLianXue runs. Both tap handlers ignore input then, so manual moves can't
    /// interleave with the chain attack.
    /// </summary>
    bool isLianXue;

    public static PlayerController GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    // The battle's frames: the level timings' game_time is counted here, as MainUI.Update does on the main screen.
    void Update()
    {
        if (MainUI.isJiLuTime)
        {
            MainUI.game_time += Time.deltaTime;
        }
    }

    void Start()
    {
        s_index_pos = 0;
        attack_Number = 0;
        isBuffOnOrOff = false;
        isBossBox = false;
        List<GameObject> di = new List<GameObject>();
        // Tiles are found by name and the search stops at the first missing name or one without
        // DiMianItem. For example, di1..di5 present and di6 absent gives five tiles with
        // u_di_list[0] being di1, while a missing di3 cuts the path at two.
        for (GameObject go = GameObject.Find("di1"); go != null && go.GetComponent<DiMianItem>() != null; go = GameObject.Find("di" + (di.Count + 1)))
        {
            di.Add(go);
        }
        u_di_list = di.ToArray();
        // FindObjectsOfType returns only active objects, so enemies or buffs inactive at this
        // point are not tracked.
        diren_list = new List<DiRenItem>(FindObjectsOfType<DiRenItem>());
        buff_list = new List<BuffEffect>(FindObjectsOfType<BuffEffect>());
        foreach (BossItem item in FindObjectsOfType<BossItem>())
        {
            if (item.tag == "boss")
            {
                // With several objects tagged boss, the last one found is kept.
                boss = item;
            }
        }
        // The box stays hidden until the boss of a challenge dies (OnSetBoxActive).
        BaoXiangItem[] boxs = FindObjectsOfType<BaoXiangItem>();
        if (boxs.Length > 0)
        {
            box = boxs[0];
            box.gameObject.SetActive(false);
        }

        // The prefab path comes from the hero id; for example, id 2 loads Players/Player2.
        u_player = Instantiate(Resources.Load("Players/Player" + MainUI.GetInstance().atHeroId) as GameObject);
        // OnAttack and OnGameOver call PlayerData.GetInstance(), so every hero is given the
        // component.
        if (u_player.GetComponent<PlayerData>() == null)
        {
            u_player.AddComponent<PlayerData>();
        }
        u_player.transform.position = OnGetDiPos(0);
        if (CameraMove.GetInstance() != null)
        {
            // This offset is kept so OnJump can move the camera to the same relative spot; it
            // stays zero without a CameraMove.
            camera_vec3 = CameraMove.GetInstance().transform.position - u_player.transform.position;
        }
        if (backgroun_audio == null)
        {
            backgroun_audio = gameObject.AddComponent<AudioSource>();
        }
        // OnBuffBossAudio(false) restores this same 0.17 volume.
        backgroun_audio.volume = 0.17f;
        backgroun_audio.Play();

        MainUI.isJiLuTime = true;
        // The windows are created once and kept in MainUI's static fields, so a later battle
        // reuses them.
        if (MainUI.gcom_buffUI == null)
        {
            MainUI.gcom_buffUI = new BuffUI();
        }
        if (MainUI.gcom_gameFireUI == null)
        {
            MainUI.gcom_gameFireUI = new GameFireUI();
        }
        MainUI.gcom_gameFireUI.Show();
        // Boss mode arms the enemies when GameFireUI's intro ends; otherwise once every Start has run.
        if (MainUI.GetInstance().liLian_Model != EnumLiLianModel.BossModel)
        {
            Invoke("isCheckHaveMan", 0);
        }
    }

    Vector3 OnGetDiPos(int index)
    {
        // The tile's u_group_pos position plus s_vec3, so the hero stands at the same offset on
        // every tile.
        return u_di_list[index].GetComponent<DiMianItem>().u_group_pos.transform.position + s_vec3;
    }

    /// <summary>
    /// The enemy, living boss or closed box standing on tile pos, or null.
    /// </summary>
    GameObject OnGetDiRen(int pos)
    {
        foreach (DiRenItem item in diren_list)
        {
            // Destroyed enemies compare equal to null in Unity and are skipped. Enemies are
            // checked before the boss and the box, so an enemy on the boss's tile is faced first.
            if (item != null && item.gameObject.activeInHierarchy && item.index_pos == pos)
            {
                return item.gameObject;
            }
        }
        // A boss with boss_blood at zero or below no longer blocks the way.
        if (boss != null && boss.gameObject.activeInHierarchy && boss.index_pos == pos && boss.boss_blood > 0)
        {
            return boss.gameObject;
        }
        if (box != null && box.gameObject.activeInHierarchy && box.pos_index == pos && !isBossBox)
        {
            return box.gameObject;
        }
        return null;
    }

    BuffEffect OnGetBuff(int pos)
    {
        foreach (BuffEffect item in buff_list)
        {
            // Buffs with an empty sequence are ignored, and the first match in the list wins.
            if (item != null && item.buff_pos == pos && !string.IsNullOrEmpty(item.buss_str))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks at the next tile: sets at_diren, lets the next enemy attack, opens the buff sequence
    /// of a buff there and shows the tutorial hint.
    /// </summary>
    public void isCheckHaveMan()
    {
        if (isOver)
        {
            return;
        }
        // At the last tile this index is one past the path, and OnGetDiRen only compares
        // positions, so something placed there still blocks.
        at_diren = OnGetDiRen(s_index_pos + 1);
        Messenger.Broadcast(PlayerEvent.evt_attack_die_diren);
        if (at_diren != null && at_diren.tag == "boss")
        {
            OnBuffBossAudio(true);
        }
        BuffEffect buff = OnGetBuff(s_index_pos + 1);
        // A BuffUI that is already showing is not reopened; in that case, or when there is no
        // buff, the guide hint runs instead.
        if (buff != null && !MainUI.gcom_buffUI.isShowing)
        {
            targe_buff = buff.buss_str;
            buff_str = string.Empty;
            OnBuffBossAudio(true);
            MainUI.gcom_buffUI.Show();
        }
        else
        {
            OnGuide();
        }
    }

    void OnBuffBossAudio(bool isPlay)
    {
        if (buff_boss_audio != null)
        {
            if (isPlay)
            {
                buff_boss_audio.Play();
            }
            else
            {
                buff_boss_audio.Stop();
            }
        }
        // The background music is muted while the buff or boss track plays.
        backgroun_audio.volume = isPlay ? 0 : 0.17f;
    }

    void OnGuide()
    {
        // Hints show only while the value stored under data_gudie_zhandou is 0.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) != 0)
        {
            return;
        }
        if (at_diren == null)
        {
            // The first number is 1 for a free tile and 2 when something blocks; the second number
            // tells the boss, the box and a plain enemy apart.
            Messenger.Broadcast<int, int>(PlayerEvent.evt_guide_state, 1, 0);
        }
        else if (at_diren.tag == "boss")
        {
            Messenger.Broadcast<int, int>(PlayerEvent.evt_guide_state, 2, 1);
        }
        else if (box != null && at_diren == box.gameObject)
        {
            Messenger.Broadcast<int, int>(PlayerEvent.evt_guide_state, 2, 3);
        }
        else
        {
            Messenger.Broadcast<int, int>(PlayerEvent.evt_guide_state, 2, 0);
        }
    }

    public void OnClickLeftJump()
    {
        if (isOver || isLianXue)
        {
            return;
        }
        if (MainUI.gcom_buffUI.isShowing)
        {
            // While BuffUI shows, this button only types the letter j and never moves the hero.
            if (isBuffOnOrOff)
            {
                OnBuffClick("j");
            }
            return;
        }
        if (at_diren != null)
        {
            // Jumping into an enemy, the boss or the box is a mistake.
            Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, MainUI.GetInstance().atHeroId, 1);
            return;
        }
        // On the last tile with nothing ahead, a jump does nothing.
        if (s_index_pos < u_di_list.Length - 1)
        {
            OnJump();
        }
    }

    void OnJump()
    {
        s_index_pos++;
        Vector3 pos = OnGetDiPos(s_index_pos);
        // The logical position changes at once, while the tween takes 0.15 s, so the checks below
        // already use the new tile.
        u_player.transform.DOMove(pos, 0.15f);
        if (CameraMove.GetInstance() != null)
        {
            CameraMove.GetInstance().OnCameraMove(1, pos + camera_vec3);
        }
        Messenger.Broadcast(PlayerEvent.evt_gameobject_move);
        // The end of the path wins a level that has nothing left in the way.
        if (s_index_pos == u_di_list.Length - 1 && OnGetDiRen(s_index_pos + 1) == null)
        {
            OnSuccess();
        }
        else
        {
            isCheckHaveMan();
        }
    }

    public void OnClickRightAttack()
    {
        if (isOver || isLianXue)
        {
            return;
        }
        if (MainUI.gcom_buffUI.isShowing)
        {
            if (isBuffOnOrOff)
            {
                // While BuffUI shows, this button only types the letter a.
                OnBuffClick("a");
            }
            return;
        }
        if (at_diren == null)
        {
            // A swing at nothing only vibrates.
            Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, MainUI.GetInstance().atHeroId, 3);
            return;
        }
        OnAttack();
    }

    void OnAttack()
    {
        PlayerData.GetInstance().OnPlayEffect();
        DiRenItem diren = at_diren.GetComponent<DiRenItem>();
        if (diren != null)
        {
            attack_Number++;
            // The tile explosion plays only when the enemy stands on a path tile.
            if (diren.index_pos < u_di_list.Length)
            {
                u_di_list[diren.index_pos].GetComponent<DiMianItem>().OnBaoZha();
            }
            // The enemy is removed from the list before Destroy because Destroy takes effect only
            // at the end of the frame; otherwise isCheckHaveMan would still find it.
            diren_list.Remove(diren);
            Destroy(diren.gameObject);
            Messenger.Broadcast(PlayerEvent.evt_lianxu_attack);
            isCheckHaveMan();
        }
        else if (at_diren.tag == "boss")
        {
            BossItem bossItem = at_diren.GetComponent<BossItem>();
            // At zero the boss itself calls OnSetBoxActive (challenge) or OnSuccess (training).
            if (bossItem.OnBloodCut(PlayerData.GetInstance().play_attack) > 0)
            {
                // When the hit leaves blood above zero, OnTiaoZhanScene starts only if the boss is
                // not already attacking.
                if (!bossItem.isAttack)
                {
                    bossItem.OnTiaoZhanScene();
                }
            }
            else
            {
                // The boss is hidden so that OnGetDiRen no longer returns it.
                bossItem.gameObject.SetActive(false);
            }
        }
        else
        {
            BaoXiangItem baoXiang = at_diren.GetComponent<BaoXiangItem>();
            baoXiang.OnAttack();
            if (baoXiang.box_attack_number <= 0)
            {
                // The box is marked opened and at_diren is cleared before OnSuccess, so no further
                // tap reaches the box.
                isBossBox = true;
                at_diren = null;
                OnSuccess();
            }
        }
    }

    #region buff序列
    void OnBuffClick(string str)
    {
        buff_str += str;
        // For example, with targe_buff "aja", taps a and j give "a" and "aj" and each reports
        // progress; a third tap a completes it. Starting with j fails at once and closes the
        // sequence.
        bool isFound = targe_buff.StartsWith(buff_str, System.StringComparison.Ordinal);
        bool isDone = isFound && buff_str.Length == targe_buff.Length;
        BuffEffect buff = OnGetBuff(s_index_pos + 1);
        if (isFound && !isDone)
        {
            Messenger.Broadcast<string, bool, int>(PlayerEvent.evt_buff_open, buff_str, true, 0);
            return;
        }
        if (isDone)
        {
            // Reaction time (to the first tap) and time per letter, averaged by LiLianUI and GameOverUI.
            OnAddTime(PlayerDataInfo.data_xulie_times_str, MainUI.xulie_time / targe_buff.Length);
            OnAddTime(PlayerDataInfo.data_fanying_time_str, MainUI.fanying_time);
            OnAddTime(PlayerDataInfo.data_danju_fanying_time, MainUI.fanying_time);
        }
        // An empty string closes BuffUI.
        Messenger.Broadcast<string, bool, int>(PlayerEvent.evt_buff_open, string.Empty, false, 0);
        // With no buff ahead, only the music is restored.
        if (buff == null)
        {
            OnBuffBossAudio(false);
            return;
        }
        // The buff leaves the list on both success and failure, so the next isCheckHaveMan won't
        // reopen it.
        buff_list.Remove(buff);
        if (isDone)
        {
            if (buff.buff_pos < u_di_list.Length)
            {
                u_di_list[buff.buff_pos].GetComponent<DiMianItem>().OnBaoZha();
            }
            // BuffEffect restores the music and calls OnLianXueGongJi 0.3 s later.
            Messenger.Broadcast(PlayerEvent.evt_buff_effect);
        }
        else
        {
            // On a wrong tap, the buff is deleted, the music comes back and the guide hint shows.
            OnBuffBossAudio(false);
            buff.OnDelete();
            OnGuide();
        }
    }

    void OnAddTime(string key, float value)
    {
        // Appends "#value" to the stored string; for example, an empty value then 0.4 and 0.5
        // gives "#0.4#0.5".
        PlayerPrefs.SetString(key, PlayerPrefs.GetString(key) + "#" + value);
    }

    /// <summary>
    /// BuffUI ran out of time: the buff explodes as on a wrong tap.
    /// </summary>
    public void OnXBossBuffTimeOver(int showType)
    {
        BuffEffect buff = OnGetBuff(s_index_pos + 1);
        OnBuffBossAudio(false);
        if (buff != null)
        {
            // The buff is removed from the list so it won't reopen, and BuffUI is closed directly
            // instead of through evt_buff_open.
            buff_list.Remove(buff);
            buff.OnDelete();
        }
        MainUI.gcom_buffUI.Hide();
        OnGuide();
    }

    /// <summary>
    /// Chain attack after a completed buff: walks on and strikes whatever blocks the way, number
    /// times.
    /// </summary>
    public void OnLianXueGongJi(int number)
    {
        if (!isOver)
        {
            StartCoroutine(OnLianXue(number));
        }
    }

    IEnumerator OnLianXue(int number)
    {
        isLianXue = true;
        // The chain also stops once the hero's blood, written each frame by GameFireUI, reaches
        // zero.
        while (number > 0 && !isOver && atplayerXue > 0)
        {
            yield return new WaitForSeconds(0.2f);
            // A buff met on the way opens BuffUI, and that ends the chain.
            if (isOver || MainUI.gcom_buffUI.isShowing)
            {
                break;
            }
            if (at_diren != null)
            {
                OnAttack();
                // Only strikes use up number, not jumps. For example, with number 2 and an enemy,
                // a free tile and another enemy ahead, the sequence is strike, jump, strike, and
                // then the chain ends.
                number--;
            }
            else if (s_index_pos < u_di_list.Length - 1)
            {
                OnJump();
            }
            else
            {
                break;
            }
        }
        // This is reached after every break as well, so taps are accepted again.
        isLianXue = false;
    }
    #endregion

    /// <summary>
    /// The boss of a challenge died: the box comes out; without one the level is won.
    /// </summary>
    public void OnSetBoxActive()
    {
        if (box == null)
        {
            OnSuccess();
            return;
        }
        box.gameObject.SetActive(true);
        // This makes the box at_diren when it stands on the next tile.
        isCheckHaveMan();
    }

    public void OnGameFuHuo()
    {
        if (isOver)
        {
            return;
        }
        MainUI.gcom_buffUI.Hide();
        if (MainUI.gcom_lookAdsUI == null)
        {
            MainUI.gcom_lookAdsUI = new LookAdsUI();
        }
        // BuffUI is hidden first so the revive window is the only one accepting taps.
        MainUI.gcom_lookAdsUI.OnFuHuoModel(0);
        MainUI.gcom_lookAdsUI.Show();
    }

    public void OnGameFail()
    {
        if (isOver)
        {
            return;
        }
        // OnGameOver sets isOver first, so the fail window opens only once.
        OnGameOver();
        if (MainUI.gcom_gameFailUI == null)
        {
            MainUI.gcom_gameFailUI = new GameFailUI();
        }
        MainUI.gcom_gameFailUI.OnFailIndex(0);
        MainUI.gcom_gameFailUI.Show();
    }

    public void OnSuccess()
    {
        if (isOver)
        {
            return;
        }
        // The guide's closing step is sent only while the guide is unfinished.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) == 0)
        {
            Messenger.Broadcast<int, int>(PlayerEvent.evt_guide_state, 3, 0);
        }
        OnGameOver();
        // TiaoZhanModel is 0, the same as None, ZhengChangModel and XouLieModel, so every mode
        // with value 0 gets GameOverUI and the training modes 1..7 get LiLianSuccessUI.
        if (MainUI.GetInstance().liLian_Model != EnumLiLianModel.TiaoZhanModel)
        {
            if (MainUI.gcom_lilianSuccessUI == null)
            {
                MainUI.gcom_lilianSuccessUI = new LiLianSuccessUI();
            }
            MainUI.gcom_lilianSuccessUI.Show();
        }
        else
        {
            if (MainUI.gcom_gameSuccessUI == null)
            {
                MainUI.gcom_gameSuccessUI = new GameOverUI();
            }
            MainUI.gcom_gameSuccessUI.Show();
        }
    }

    void OnGameOver()
    {
        isOver = true;
        // This stops the game_time counting done in Update.
        MainUI.isJiLuTime = false;
        MainUI.gcom_gameFireUI.Hide();
        MainUI.gcom_buffUI.Hide();
        if (MainUI.gcom_lookAdsUI != null)
        {
            MainUI.gcom_lookAdsUI.Hide();
        }
        PlayerData.GetInstance().OnHideBar(false);
        backgroun_audio.Stop();
        if (buff_boss_audio != null)
        {
            buff_boss_audio.Stop();
        }
    }
}
