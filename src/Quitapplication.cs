using UnityEngine;

public class Quitapplication : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Application.Quit closes a built player only. In the Editor it has no effect.
    /// </summary>
    public void Quit()
    {
        Application.Quit();
    }
}
