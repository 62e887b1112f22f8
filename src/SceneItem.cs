/*
 * List button that previews a scene. Construction caches the lock image and model holder and
 * creates one reusable wrapper. Each OnSetModel call destroys the previous model, loads and places
 * the prefab from "ditu/" for that config entry, and shows the lock unless the saved level exceeds
 * the entry's LockLevel.
 */
using DG.Tweening;
using FairyGUI;
using System;
using FairyGUI.Utils;
using UnityEngine;

public class SceneItem : GButton
{
    public override void ConstructFromXML(XML xml)
    {
        base.ConstructFromXML(xml);
        this._tu_suo = this.GetChild("tu_suo").asImage;
        this._holder_model = this.GetChild("model").asGraph;
        if (this._warp == null)
        {
            this._warp = new GoWrapper();
        }
    }

    public void OnSetModel(int index)
    {
        UnityEngine.Object.Destroy(this._warp.wrapTarget);
        GameObject sceneModel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("ditu/" + InitData.cfg_sceneData_list[index].UnitySceneName));
        sceneModel.transform.localPosition = new Vector3(0f, 0f, 200f);
        sceneModel.transform.localEulerAngles = new Vector3(-30f, 0f, 0f);
        sceneModel.transform.localScale = Vector3.one * 1600f;
        this._warp.wrapTarget = sceneModel;
        this._holder_model.SetNativeObject(this._warp);
        // With LockLevel 5, level 6 hides the lock and level 5 shows it.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) > InitData.cfg_sceneData_list[index].LockLevel)
        {
            this._tu_suo.visible = false;
        }
        else
        {
            this._tu_suo.visible = true;
        }
    }

    private GImage _tu_suo;

    private GGraph _holder_model;

    private GoWrapper _warp;
}
