using System;
using FairyGUI;
using UnityEngine;

public class BossSkill : GComponent
{
    public BossSkill()
    {

    }

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);


    }

    /// <summary>
    /// 获得特效
    /// </summary>
    public void ShowMessage(string str)
    {

        var effect = this.GetChild("effect").asGraph;
        // Loads the effect prefab by name from Resources/Effects; if no prefab has that name, Load
        // returns null and the cast or Instantiate fails.
        var assetGameObject = Resources.Load("Effects/" + str);
        var gameObject = (GameObject)UnityEngine.Object.Instantiate(assetGameObject);
        gameObject.transform.localPosition = this.position;
        effect.SetNativeObject(new GoWrapper(gameObject));

    }



}
