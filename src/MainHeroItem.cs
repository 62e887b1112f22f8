/*
 * Runs one main-scene hero, whose hero_pos picks one of three MainUI health bars. Start caches the
 * animator, listens on three hero-attack events, and finds its effect objects and texture among
 * its children. OnChangeBlood takes damage for this position, updates the bar, and saves position,
 * id and health to PlayerPrefs. At zero, it plays a death effect built from the hero's texture and
 * destroys the hero. OnAttackBoss sends this hero's attack to the boss, and Update refills health
 * toward the total while MainUI's flag is on.
 */
using DG.Tweening;
using FairyGUI;
using UnityEngine;


public class MainHeroItem : MonoBehaviour
{
    public int hero_pos;
    public int hero_id;
    public float hero_blood;
    public float hero_total_blood;
    public float hero_attack;
    Animator animator;
    Transform[] grandFa;
    public GameObject youEffect;
    public GameObject zuoEffect;
    public GameObject daoguangEffect;
    public GameObject hunDunEffect;

    public Texture2D texture;
    void Start()
    {
        animator = GetComponent<Animator>();
        Messenger.AddListener<int, float>(PlayerEvent.evt_attack_hero1, OnChangeBlood);
        Messenger.AddListener<int, float>(PlayerEvent.evt_attack_hero2, OnChangeBlood);
        Messenger.AddListener<int, float>(PlayerEvent.evt_attack_hero3, OnChangeBlood);

        // The scan covers this object too. Since the tests form one else-if chain, a child with a
        // listed name is never checked for the shader, and the texture comes from the last
        // matching renderer.
        grandFa = GetComponentsInChildren<Transform>();
        foreach (Transform item in grandFa)
        {
            if (item.name == "you")
            {
                youEffect = item.gameObject;
            }
            else if (item.name == "zuo")
            {
                zuoEffect = item.gameObject;

            }
            else if (item.name == "daoguang")
            {
                daoguangEffect = item.gameObject;
            }
            else if (item.name == "headBar")
            {

            }
            else if (item.name == "hudun")
            {
                hunDunEffect = item.gameObject;
                hunDunEffect.SetActive(false);
            }
            else  if (item.GetComponent<Renderer>() != null && (item.GetComponent<Renderer>().material.shader.name) == "Legacy Shaders/Self-Illumin/Diffuse")
            {
                texture = item.GetComponent<Renderer>().material.mainTexture as Texture2D;
            }
            else if (item.name == "tuowei")
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    public void OnChangeBlood(int pos, float attack)
    {
        // Every hero hears all three attack events; only the one whose hero_pos equals pos takes
        // the damage.
        if (hero_pos == pos)
        {
            hero_blood -= attack;

            if (this!=null)
            {
                transform.DOShakePosition(0.2f, 20, 10, 90, false, true);
            }
           
            // The bar gets the value before the clamp below, which only affects what is saved.
            if (pos == 1)
            {

                MainUI.GetInstance().heroBar1.value = hero_blood;
            }
            else if (pos == 2)
            {

                MainUI.GetInstance().heroBar2.value = hero_blood;
            }
            else if (pos == 3)
            {

                MainUI.GetInstance().heroBar3.value = hero_blood;
            }

            hero_blood = hero_blood > 0 ? hero_blood : 0;
            // Saved as position#id#health, for example 2#15#40 for hero 15 at position 2 with 40
            // health.
            string all_Info = pos + "#" + hero_id + "#" + hero_blood;

            PlayerPrefs.SetString(PlayerDataInfo.data_main_info_hero + pos, all_Info);
            if (this != null)
            {
                if (hero_blood <= 0)
                {
                    GameObject siWang = Instantiate(Resources.Load("Effects/boss_siwang", typeof(GameObject)) as GameObject);
                    ParticleSystem.MainModule main = siWang.GetComponent<BossTexture>().objTexTure.GetComponent<ParticleSystem>().main;
                    main.startSize = new ParticleSystem.MinMaxCurve(75, 100);
                    siWang.GetComponent<BossTexture>().texture = texture;
                    siWang.transform.localPosition = new Vector3(0, 0, -50);
                    siWang.transform.localScale = Vector3.one * 60;
                    MainUI.GetInstance().OnMainHeroDieEffect(siWang,pos,true);
                    onDieWait();
                }
            }
        }
    }

    //打怪
    public void OnAttackBoss()
    {
        if (hero_blood > 0 )
        {
            // Range(1, 5) gives 1 to 4, so the dialog shows half the time.
            int random = Random.Range(1, 5);
            if (random <= 2)
            {
                MainUI.GetInstance().OnDialog(hero_pos, 6);
            }
            // Heroes only strike while the boss bar shows health left, and the hit is sent through
            // evt_attack_boss.
            if (MainUI.GetInstance().bossBar.value > 0)
            {
                animator.SetInteger("State", 1);
                OnPlayEffect();
                Messenger.Broadcast<int, float>(PlayerEvent.evt_attack_boss, hero_pos, hero_attack);

            }
        }
        else
        {
            Debug.Log(this.hero_pos + " 英雄死亡");
            int random = Random.Range(1, 5);
            if (random <= 2)
            {
                MainUI.GetInstance().OnDialog(hero_pos, 7);
            }
            if (hero_pos == 1)
            {
                MainUI.GetInstance().heroBar1.visible = false;
            }
            else if (hero_pos == 2)
            {
                MainUI.GetInstance().heroBar2.visible = false;
            }
            else if (hero_pos == 3)
            {
                MainUI.GetInstance().heroBar3.visible = false;
            }
        }
    }

    /// <summary>
    /// The parameter hides the field of the same name, so the bar gets the passed value.
    /// </summary>
    void OnAddBlood(float  hero_blood)
    {
        if (hero_pos == 1)
        {
            MainUI.GetInstance().heroBar1.value = hero_blood;
        }
        else if (hero_pos == 2)
        {
            MainUI.GetInstance().heroBar2.value = hero_blood;
        }
        else if (hero_pos == 3)
        {
            MainUI.GetInstance().heroBar3.value = hero_blood;
        }
    }
    
    private void Update()
    {
        // While the flag is set, each frame with a living hero starts a one-second tween from
        // current to total health. It writes hero_blood and the bar on every step and saves on
        // completion; heroes at zero are not refilled.
        if (MainUI.GetInstance().isMainHeroBlood)
        {
            if (hero_blood > 0)
            {
                GTween.To(hero_blood, hero_total_blood, 1).OnUpdate((GTweener tween) =>
                { 
                  hero_blood=  tween.value.x;
                  OnAddBlood(hero_blood);
                }).OnComplete(() =>
                {
                    string all_Info = hero_pos + "#" + hero_id + "#" + hero_blood;
                    PlayerPrefs.SetString(PlayerDataInfo.data_main_info_hero + hero_pos, all_Info);
                });
            }
        }
    }

    void onDieWait()
    {
        if (hero_blood <= 0)
        {
            if (hero_pos == 1)
            {
                MainUI.GetInstance().heroBar1.visible = false;
            }
            else if (hero_pos == 2)
            {
                MainUI.GetInstance().heroBar2.visible = false;
            }
            else if (hero_pos == 3)
            {
                MainUI.GetInstance().heroBar3.visible = false;
            }
           
            Destroy(gameObject);
        }
    }


    public void OnPlayEffect()
    {
        if (daoguangEffect != null)
        {
            // The first call turns the slash effect on; later calls replay its particles.
            if (!daoguangEffect.activeSelf)
            {
                daoguangEffect.SetActive(true);
            }
            else
            {
                daoguangEffect.GetComponent<ParticleSystem>().Play();
            }
        }
        // The right-side effect plays only when both side effects were found; the left one is not
        // started here.
        if (youEffect && zuoEffect)
        {
            if (!youEffect.activeSelf)
            {
                youEffect.SetActive(true);
            }
            else
            {
                youEffect.GetComponent<ParticleSystem>().Play();
            }
        }
    }
}
