/*
 * Shows a particle effect: it loads a prefab from Resources/Effects by name, instantiates it at
 * this component's position and wraps it into the child graph named effect; effectName must name
 * an existing prefab there.
 */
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
    public void ShowEffect(string effectName)
    {

        var effect = this.GetChild("effect").asGraph;
        var assetGameObject = Resources.Load("Effects/" + effectName);
        var effectObject = (GameObject)UnityEngine.Object.Instantiate(assetGameObject);
        effectObject.transform.localPosition = this.position;
        effect.SetNativeObject(new GoWrapper(effectObject));

    }



}
