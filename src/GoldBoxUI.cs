/*
 * Once built from package XML, plays transition t0; when it ends, clears the gold and attack texts
 * and disposes the component.
 */
using DG.Tweening;
using FairyGUI;
using FairyGUI.Utils;
using UnityEngine;

public class GoldBoxUI : GComponent
{
    public override void ConstructFromXML(XML cxml)
    {
        base.ConstructFromXML(cxml);
        Transition t0 = GetTransition("t0");
        t0.Play(delegate() {
            this.GetChild("txt_gold").text = string.Empty;
            this.GetChild("txt_attack").text = string.Empty;
            Dispose();
        });
    }
}
