/*
 * Scene-unlock window. A caller sets the static sceneName before showing it. For most names,
 * OnShown turns MainUI's light on and puts an instance of the Resources asset "ditu/" + sceneName
 * in the model graph; the close button turns the light off and hides the window. For "guanka21",
 * the lilian panel is shown instead, and the model and light are skipped.
 */
using FairyGUI;
using UnityEngine;

public class SceneOPenUI : FairyGUI.Window
{
    private GGraph graph_model;
    public static string sceneName;

    protected override void OnInit()
    {


        this.contentPane = FairyGUI.UIPackage.CreateObject("JumpRun", "SceneOPenUI").asCom;
        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, FairyGUI.RelationType.Size);
        this.Center();
        this.sortingOrder = 2;
        this.position = new Vector3(0, 0, -300);

        graph_model = contentPane.GetChild("model").asGraph;
        contentPane.GetChild("btn_close").onClick.Add(() => {
            MainUI.GetInstance().OnLight(false);

            Hide();
        });

        contentPane.GetChild("btn_close").asButton.title = LanguageManger.OnLanguageChage(60);
        contentPane.GetChild("n39").text= LanguageManger.OnLanguageChage(62);
        contentPane.GetChild("n36").text = LanguageManger.OnLanguageChage(61);
        contentPane.GetChild("n33").text = LanguageManger.OnLanguageChage(101);
    }


    protected override void OnShown()
    {
        if (sceneName == "guanka21") {
            this.contentPane.GetChild("scene").visible = false;
            this.contentPane.GetChild("lilian").visible = true;
            return;
        }
        this.contentPane.GetChild("lilian").visible = false;
        this.contentPane.GetChild("scene").visible = true;
        MainUI.GetInstance().OnLight(true);
        // The graph's current display object is disposed before the new model is set in its place.
        graph_model.displayObject.Dispose();
        var sceneModel = UnityEngine.Object.Instantiate(Resources.Load("ditu/" + sceneName)) as GameObject;
        // The model is placed 200 units deep, tilted -30° about x, and scaled 2200 times.
        sceneModel.transform.localPosition = new Vector3(0f, 0f, 200);
        sceneModel.transform.localEulerAngles = new Vector3(-30f, 0f, 0f);
        sceneModel.transform.localScale = Vector3.one * 2200;
        graph_model.SetNativeObject(new GoWrapper(sceneModel));
    }



   
}
