using UnityEngine;

/// <summary>
/// Spins the object clockwise at 660 degrees per second and resets the rotation when disabled.
/// </summary>
public class SyncGogo : MonoBehaviour {
	
	private Transform _trans;
	
	// Use this for initialization
	void Start () {
		_trans = transform;
	}
	
	void OnDisable () {
		_trans.rotation = Quaternion.Euler (0, 0, 0); 
	}
	
	// Update is called once per frame
	void Update () {
		_trans.Rotate (0, 0, -660 * Time.deltaTime);
	}
}
