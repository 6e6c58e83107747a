using UnityEngine;

public class CameraReplace : MonoBehaviour {

    private float time = 0f;

	// Use this for initialization
	private void Start () {
        time = 0;
    }
	
	// Update is called once per frame
	private void Update ()
    {
        
    }

    /// <summary>
    /// Callers can invoke this, but it changes no state.
    /// </summary>
    public void Recenter()
    {

    }

}
