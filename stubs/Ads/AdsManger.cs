// Stand-in for the ad service (AdsManger): a rewarded video is always loaded and watched to the end; other ads are only logged.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives on its own DontDestroyOnLoad object. A watched rewarded video pays out on the next
/// engine frame (the main thread): it counts the daily "watch an ad" task, then broadcasts
/// evt_reward_index_N.
/// </summary>
public class AdsManger : MonoBehaviour
{
    static AdsManger instance;
    readonly Queue<int> watched = new Queue<int>();

    public static AdsManger GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("AdsManger");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<AdsManger>();
        }
        return instance;
    }

    public bool loadRewardVideoAd()
    {
        return isRewardVideoAdLoaded();
    }

    public bool isRewardVideoAdLoaded()
    {
        return true;
    }

    public void showRewardVideoAd(EnumRewardPos pos)
    {
        showRewardVideoAd((int)pos);
    }

    public void showRewardVideoAd(int index)
    {
        Debug.Log("Ads: rewarded video " + index);
        watched.Enqueue(index);
    }

    void Update()
    {
        while (watched.Count > 0)
        {
            int index = watched.Dequeue();
            MainUI main = MainUI.GetInstance();
            // OnTaskAds only touches PlayerPrefs, so a MainUI left from the Main scene still counts.
            if (!ReferenceEquals(main, null))
            {
                main.OnTaskAds();
            }
            Messenger.Broadcast("evt_reward_index_" + index);
        }
    }

    public void ShowFullScreenAd()
    {
        Debug.Log("Ads: full screen ad");
    }

    public void ShowBannerAds()
    {
        Debug.Log("Ads: banner shown");
    }

    public void CloseBannerAds()
    {
        Debug.Log("Ads: banner closed");
    }
}
