using UnityEngine;
using UnityEngine.SceneManagement;


public class Intro : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Invoke runs on scaled time, so a zero timeScale would hold the intro.
		Invoke("StartMain",4);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void StartMain(){
		SceneManager.LoadScene("Main");
	}
}
