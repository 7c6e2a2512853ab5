/*
 * Swaps between two cameras on each click, leaving one enabled and the other disabled.
 */
using UnityEngine;

public class SimpleChangeCam : MonoBehaviour {

    public Camera first;
    public Camera second;

    void Start()
    {

    }

	public void onClickedCam(){
        // isActiveAndEnabled also needs first's GameObject to be active. If it is not, first is
        // enabled and second disabled.
        if(first.isActiveAndEnabled){
            first.enabled = false;
            second.enabled = true;
        }
        else{
            first.enabled = true;
            second.enabled = false;
        }
    }

    void Update()
    {
        
    }
}
