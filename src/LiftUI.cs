using DG.Tweening;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Gift popup: the button title carries two '#'-separated values for OnLiftToHero. A title without
/// a '#' throws at index 1.
/// </summary>
public class LiftUI : GComponent
{
    // The pending 5-second claim, bound to this gift so a tap or a claim that disposes it cancels it.
    GTweener delayedClaim;

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {

        base.ConstructFromXML(cxml);
        GButton btn_lihe = GetChild("btn_lihe").asButton;
        btn_lihe.onClick.Set(() =>
        {
            Debug.Log(" btn_lihe title === " + btn_lihe.title);
            string[] _dataArray = btn_lihe.title.Split('#');
            MainUI.GetInstance().OnLiftToHero(_dataArray[0], _dataArray[1]);
            Dispose();
        });
        // In "Main" the gift also claims itself after 5 seconds.
        if (SceneManager.GetActiveScene().name == "Main")
        {
            delayedClaim = GTween.DelayedCall(5).SetTarget(this).OnComplete(() =>
            {


                string[] _dataArray = btn_lihe.title.Split('#');
                MainUI.GetInstance().OnLiftToHero(_dataArray[0], _dataArray[1]);
                Dispose();

            }); 

        }
       

    }
    /// <summary>
    /// In "Main" a gift made elsewhere starts its 5-second claim once it is shown. Outside "Main"
    /// the popup is hidden by a zero scale.
    /// </summary>
    protected override void OnUpdate()
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            scale = Vector2.one;
            if (delayedClaim == null)
            {
                delayedClaim = GTween.DelayedCall(5).SetTarget(this).OnComplete(() =>
                {

                    GButton btn_lihe = GetChild("btn_lihe").asButton;
                    string[] _dataArray = btn_lihe.title.Split('#');
                    MainUI.GetInstance().OnLiftToHero(_dataArray[0], _dataArray[1]);
                    Dispose();

                });
            }
        }
        else
        {
            scale = Vector2.zero;
        }
    }
}
