/*
 * Floating tip: ShowMessage puts the value with a leading minus into its "title" child, plays
 * transition "t1" and disposes itself when it completes.
 */
using FairyGUI;

public class TipUI : GComponent
{

    public TipUI()
    {

    }
    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
    }
    public void ShowMessage(float value)
    {
        GetChild("title").text = "-" + value;
        Transition _t_scale = GetTransition("t1");
        _t_scale.Play(() =>
        {
            Dispose();
        });
    }
}
