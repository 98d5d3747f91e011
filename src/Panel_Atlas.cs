using UnityEngine;

public class Panel_Atlas : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		// Sets itself up as the exclusive "MainFunc" panel, like the console panel.
		UITool.InitialPanel(gameObject);
		UITool.SetExclusive(gameObject, "MainFunc");
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
