using UnityEngine;

public class sortNum : MonoBehaviour {

    public int OrderNum = 0;

	// Use this for initialization
	void Start () {
        // Applied once in Start; later changes to OrderNum have no effect.
        this.renderer.sortingOrder = OrderNum;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
