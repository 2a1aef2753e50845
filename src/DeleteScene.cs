/*
 * Component whose Start method is empty, so it does nothing.
 */
using UnityEngine;

public class DeleteScene : MonoBehaviour {

	void Start () {
	
	}
}
