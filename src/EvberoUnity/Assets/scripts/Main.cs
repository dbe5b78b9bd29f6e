/*
 * Drives the main-scene character. A state field decides how Escape and the buttons behave. Each
 * reaction writes an id into the animator's currAnim integer and usually schedules PlayerIdle 0.5
 * s later to return it to 0. Most reactions start only when animator layer 0 is in the "idle"
 * state. A self-rescheduling Invoke tries a sneeze every 15–30 s. Piano mode plays seven audio
 * sources and runs the animator only briefly after each note. PauseEngine and UnPauseEngine are
 * sent with SendMessage, so any component on the same GameObject that defines them receives them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour {

	public GameObject pnlPause;
	public GameObject pnlMainMenu,pnlGUILeft,pnlGUIRight,pnlGUIPiano;
	public GameObject pnlHappy;
	public GameObject pnlPaino;
	public Animator playerAnim;
	public AudioSource audioOuch,audioSneeze,audioFart;
	public AudioSource[] audioPiano;

	/// <summary>
	/// Besides the listed values, PlayerFart and PlayerSneeze set 4 and FartEnd returns it to 1.
	/// TalkingGameEngine analyses the microphone only in state 1.
	/// </summary>
	public int state;//1-normal,2-pause,3-piano
	public int currAnim;//animation id

	// Use this for initialization
	void Start () {
		currAnim=0;
		state=1;
		Screen.sleepTimeout=SleepTimeout.NeverSleep;

		// Schedules the first sneeze; RandomSneze schedules every later one.
		Invoke("RandomSneze", Random.Range(20f,30f));
	
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown (KeyCode.Escape)) {

			// Escape leaves piano mode, resumes from pause, and otherwise (states 1 and 4) pauses.
			if (state == 3) {
					btnExitPiano();
			} else if (state == 2) {
					btnResume();
			} else {
					btnPause ();
			}

		}

		if(state==3){
			// Keys s through k map to audioPiano 0–6. Unlike btnPianoKey, they do not call
			// pianoUnPause.
			if (Input.GetKeyDown ("s")) {
				audioPiano [0].Play();
			}
			if (Input.GetKeyDown ("d")) {
				audioPiano [1].Play();
			}
			if (Input.GetKeyDown ("f")) {
				audioPiano [2].Play();
			}
			if (Input.GetKeyDown ("g")) {
				audioPiano [3].Play();
			}
			if (Input.GetKeyDown ("h")) {
				audioPiano [4].Play();
			}
			if (Input.GetKeyDown ("j")) {
				audioPiano [5].Play();
			}
			if (Input.GetKeyDown ("k")) {
				audioPiano [6].Play();
			}
		}
	}

	void PauseEngine(){
	}

	void UnPauseEngine(){
	}

	void ChangeAnim(){
		currAnim=3;
		playerAnim.SetInteger("currAnim",currAnim);    
	}


	void OnApplicationPause(bool pauseStatus) {

		Debug.Log("BOKISA APP PAUSED "+pauseStatus);
	}


	//GUI BUTTONS===================================

	public void btnPause(){
		pnlPause.SetActive (true);
		pnlGUIPiano.SetActive (false);
		state = 2;
		Time.timeScale = 0;
		SendMessage ("PauseEngine");
	}

	public void btnResume(){
		pnlPause.SetActive (false);
		state = 1;
		Time.timeScale = 1;
		SendMessage ("UnPauseEngine");
	}

	public void btnExit(){
		Application.Quit ();
	}

	public void btnJumpGame(){
		SceneManager.LoadScene ("game",LoadSceneMode.Single);
	}

	
	/// <summary>
	/// id indexes audioPiano directly; presses outside piano state are ignored.
	/// </summary>
	public void btnPianoKey(int id){

		if (state != 3) {
			return;
		}

		pianoUnPause ();
		audioPiano [id].Play ();
	}

	/// <summary>
	/// Each note restarts a 0.5 s timer, so the animator freezes 0.5 s after the last note. Notes
	/// at 0 s and 0.3 s freeze it at 0.8 s.
	/// </summary>
	public void pianoUnPause(){
		if(!playerAnim.enabled){
			playerAnim.enabled=true;			
		}
		
		CancelInvoke ("pianoPause");
		Invoke ("pianoPause", 0.5f);
	}

	public void pianoPause(){
		playerAnim.enabled=false;
	}

	public void btnPiano(){

		// Piano mode can only be entered from the idle animation.
		if (!playerAnim.GetCurrentAnimatorStateInfo (0).IsName ("idle")) {
				return;
		}

		pnlPaino.SetActive (true);
		pnlGUILeft.SetActive (false);
		pnlGUIRight.SetActive (false);
		pnlGUIPiano.SetActive (true);
		
		SendMessage ("PauseEngine");
		state = 3;
		currAnim=10;
		playerAnim.SetInteger("currAnim",currAnim); 
				pianoUnPause ();

	}

	public void btnExitPiano(){
		pnlPaino.SetActive(false);
		pnlGUILeft.SetActive(true);
		pnlGUIRight.SetActive(true);
		pnlGUIPiano.SetActive(false);
		
		SendMessage("UnPauseEngine");
		state=1;

		// Cancels any pending pianoPause so the animator is not frozen after leaving piano mode.
		CancelInvoke ("pianoPause");
		playerAnim.enabled=true;	
		currAnim=0;
		playerAnim.SetInteger("currAnim",currAnim); 
	}

	public void PlayerTalk(){
		Debug.Log ("PlayerTalk");    
		currAnim=1;
		playerAnim.SetInteger("currAnim",currAnim);    
	}

	public void PlayerTalkShort(){
		Debug.Log ("PlayerTalkShort");    
		currAnim=11;
		playerAnim.SetInteger("currAnim",currAnim);    
	}


	public void PlayerListen(){
		Debug.Log ("PlayerListen");    
		currAnim=2;
		playerAnim.SetInteger("currAnim",currAnim);    
	}

	public void PlayerIdle(){
		Debug.Log("PlayerIdle");    
		currAnim=0;
		playerAnim.SetInteger("currAnim",currAnim);     
	}

	public void PlayerHappy(){

		// Happy and knockout need state 1. Burp, yawn, fart and sneeze check only for the idle
		// animation.
		if (state != 1) {
			return;
				}

		 if(playerAnim.GetCurrentAnimatorStateInfo( 0).IsName("idle")){
			currAnim=3;
			playerAnim.SetInteger("currAnim",currAnim);     
			Invoke("PlayerIdle",0.5f);
		}
	}

	public void PlayerBurp(){

		if(playerAnim.GetCurrentAnimatorStateInfo( 0).IsName("idle")){
			currAnim=6;
			playerAnim.SetInteger("currAnim",currAnim);     
			Invoke("PlayerIdle",0.5f);
		}
	}

	public void FartEnd(){
		state=1;
		SendMessage("UnPauseEngine");
	}

	public void PlayerFart(){
		
		if(playerAnim.GetCurrentAnimatorStateInfo( 0).IsName("idle")){

			// State 4 blocks RandomSneze and microphone analysis until FartEnd runs after 3 s. The
			// sound starts 0.2 s after the animation.
			state=4;
			SendMessage("PauseEngine");

			currAnim=5;
			playerAnim.SetInteger("currAnim",currAnim);     
			Invoke("PlayerIdle",0.5f);
			audioFart.PlayDelayed(0.2f);
			Invoke("FartEnd",3);
		}
	}

	public void PlayerKnockout(){
		
		if (state != 1) {
			return;
				}

		if(playerAnim.GetCurrentAnimatorStateInfo( 0).IsName("idle")){
			audioOuch.Play();
			currAnim=4;
			playerAnim.SetInteger("currAnim",currAnim);     
			Invoke("PlayerIdle",0.5f);
		}
	}


	public void PlayerYawn(){

		if(playerAnim.GetCurrentAnimatorStateInfo( 0).IsName("idle")){
			currAnim=9;
			playerAnim.SetInteger("currAnim",currAnim);     
			Invoke("PlayerIdle",0.5f);
		}
	}

	public void PlayerSneeze(){
		
		if(playerAnim.GetCurrentAnimatorStateInfo( 0).IsName("idle")){
			state=4;
			SendMessage("PauseEngine");
			audioSneeze.Play();
			currAnim=8;
			playerAnim.SetInteger("currAnim",currAnim);     
			Invoke("PlayerIdle",0.5f);
			// Reuses FartEnd to return to state 1 after 1.6 s.
			Invoke("FartEnd",1.6f);
		}
	}

	/// <summary>
	/// Always reschedules itself, so the chain keeps running; it only skips the sneeze outside
	/// state 1.
	/// </summary>
	public void RandomSneze(){
		if (state == 1) {
						PlayerSneeze();
				}
		Invoke("RandomSneze", Random.Range(15f,30f));
	}
}
