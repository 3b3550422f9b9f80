using UnityEngine;

public class Boundary : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<SpriteRenderer>().color = Color.clear;
    }
}
