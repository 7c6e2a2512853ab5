using UnityEngine;

public class ChangeMaterialColor : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Color newColor = new Color(219 / 255f, 208 / 255f, 55 / 255f, 1f);
        gameObject.GetComponent<MeshRenderer>().materials[0].SetColor("_Color", newColor);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
