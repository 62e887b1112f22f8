using DG.Tweening;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// An empty MonoBehaviour with no behavior yet.
/// </summary>
public class LLPlayerController : MonoBehaviour
{
   
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

   

}
