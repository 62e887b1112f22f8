/*
 * Full-screen panel from the JumpRun package. On first init it attaches to the root, resizes with
 * it, fills three texts from language entries 68–70, and hides itself when n0 is clicked.
 */
using DG.Tweening;
using UnityEngine;
using FairyGUI;

public class LevelDesUI : Window
{
    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("JumpRun", "LevelDesUI").asCom;
        GRoot.inst.AddChild(this);
        MakeFullScreen();
        AddRelation(GRoot.inst, RelationType.Size);
        Center();
        sortingOrder = 2;
        position = new Vector3(0, 0, -300);
        contentPane.GetChild("txt_title").text = LanguageManger.OnLanguageChage(68);
        contentPane.GetChild("txt_exit").text = LanguageManger.OnLanguageChage(69);
        contentPane.GetChild("txt_des").text = LanguageManger.OnLanguageChage(70);

        contentPane.GetChild("n0").onClick.Add(() =>
        {
            Debug.Log("colse============");
            this.Hide();
        }); 
      
    }




}
