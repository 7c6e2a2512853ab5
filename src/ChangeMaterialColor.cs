using UnityEngine;

public class ChangeMaterialColor : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Color newColor = new Color(219, 208, 55, 255);
        gameObject.GetComponent<MeshRenderer>().materials[0].SetColor("_Color", newColor);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
