using UnityEngine;

/// <summary>
/// Component for a locked shop card; its Start and Update do nothing.
/// </summary>
public class ShopCardLocked : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
