/*
 * Publishes its GameObject as the shared FX parent and clears it only when this instance is
 * destroyed.
 */
using UnityEngine;

public class FXRoot : MonoBehaviour {

	public static GameObject ms_Instance;

	// Use this for initialization
	void Start () {
		ms_Instance = this.gameObject;
	}

	void OnDestroy(){
		if (ms_Instance == this.gameObject) {
			ms_Instance = null;
		}
	}
}
