using UnityEngine;

public class PlayerManager : MonoBehaviour {

	public GameManager gm;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Every trigger goes to GameManager, which tells objects apart by name.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other){
		gm.CollideEvent(other.gameObject);
	}

	void OnTriggerStay2D(Collider2D other){

	}

	void OnCollisionStay2D(Collision2D other){

	}

}
