/*
 * Merge-grid button with its own countdown, which runs only while the button shows an icon. The
 * timer is saved to PlayerPrefs under data_merge_time plus the button name. When it runs out, the
 * button plays transition t0 and pays the hero's income through MainUI. An evt_merge_set_time
 * broadcast resets the named button's timer, and every other button reloads its saved value.
 */
using FairyGUI;
using FairyGUI.Utils;
using UnityEngine;

public class MergeButton : GButton
{

    float jumpTime = PlayerDataInfo.COUNT_DATA_JUMPMONEY_TIME;

    public MergeButton()
    {
        
    }

    public override void ConstructFromXML(XML cxml)
    {
        
        base.ConstructFromXML(cxml);
        Messenger.AddListener<string>(PlayerEvent.evt_merge_set_time, OnSetTime);
        this.GetChild("txt_shouyi").visible = false;
    }


    protected override void OnUpdate()
    {
        if (icon!=null && icon.Length>0)
        {
            OnJumpMoney();
        }
        
    }

    public void OnSetTime(string btnName) {

        // A button with no icon simply goes back to the full time.
        if (icon==null)
        {
            jumpTime = PlayerDataInfo.COUNT_DATA_JUMPMONEY_TIME;
            return;
        }


        if (btnName == this.name)
        {
            jumpTime = PlayerDataInfo.COUNT_DATA_JUMPMONEY_TIME;
        }
        else {
            
            jumpTime = PlayerPrefs.GetFloat(PlayerDataInfo.data_merge_time +name);
        }
        

    }
    public void OnJumpMoney() {
        

        // The countdown is scaled by the global multiplier, so a multiplier of 2 halves the wait.
        // The value is saved every frame so that reloads in OnSetTime read the current figure.
        jumpTime -= Time.deltaTime* PlayerDataInfo.COUNT_DATA_BEILV;
        PlayerPrefs.SetFloat(PlayerDataInfo.data_merge_time +name, jumpTime);

        var t = GetTransition("t0");
        // While t0 plays, the timer keeps falling but no second payout starts. The completion
        // callback resets the timer.
        if (t.playing) {
            return;
        }

        if (jumpTime < 0)
        {
            var txt = this.GetChild("txt_shouyi");
            txt.visible = true;

            int selectHeroid = 1000 + int.Parse(this.text);
            // The payout factor is 10 times the multiplier when the multiplier is above 1, giving
            // 20 for a multiplier of 2 and 40 for 4; otherwise it is 5. The hero config key is
            // 1000 plus the button text, so "3" reads hero 1003.
            var bei = PlayerDataInfo.COUNT_DATA_BEILV >1? 10* (int)PlayerDataInfo.COUNT_DATA_BEILV : 5;
            txt.text = "+" + (InitData.cfg_heroBase_list[selectHeroid].Income * bei).ToString();
            t.Play(() => {
                string awardgold = string.Empty + (InitData.cfg_heroBase_list[selectHeroid].Income * bei);
                MainUI.GetInstance().OnGoldAdd(awardgold);
                this.GetChild("txt_shouyi").visible = false;
                jumpTime = PlayerDataInfo.COUNT_DATA_JUMPMONEY_TIME;
            });
        }
    }




}
