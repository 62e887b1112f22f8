/*
 * Tip box that, once built from its package XML, centres itself on the root at z -1000, plays
 * transition "t_noads" and disposes itself when it ends.
 */
using UnityEngine;
using FairyGUI;

public class TipBoxUI : GComponent
{

    public TipBoxUI()
    {

    }
    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);

        this.position = new Vector3((GRoot.inst.width - this.width) / 2, (GRoot.inst.height - this.height) / 2, -1000);
        Transition _t_scale = GetTransition("t_noads");
        _t_scale.Play(() =>
        {
            Dispose();
        });
    }
}
