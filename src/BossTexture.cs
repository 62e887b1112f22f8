/*
 * At Start, puts objTexTure's material on the named legacy shader and applies texture, which
 * spawners set just after instantiating.
 */
using UnityEngine;

public class BossTexture : MonoBehaviour
{
    public GameObject objTexTure;
    public Texture2D texture;
    void Start()
    {
        objTexTure.GetComponent<Renderer>().material.shader = Shader.Find("Legacy Shaders/Self-Illumin/Diffuse");
        objTexTure.GetComponent<Renderer>().material.mainTexture = texture;
    }
  
}
