/*
 * Runs an endless vertical jumping game. Platforms are spawned in a rising column inside
 * itemsContainer, and the player's Rigidbody2D is steered sideways by arrow keys or device tilt.
 * Whenever the player rises above local y 0, the containers scroll down instead, with the two
 * background layers moving at 0.2 and 0.5 of that amount. Each child that falls below world y -500
 * is destroyed and replaced by a new platform at platformTopY. CollideEvent ends the game,
 * collects bananas or bounces the player. Pause and game over both freeze play by setting
 * Time.timeScale to 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	public GameObject player;
	public Animator playerAnim;
	public GameObject itemsContainer;
	public GameObject items1Container;
	public GameObject items2Container;
	public GameObject[] prefPlatform;
	public GameObject prefBanana;
	public GameObject prefPaprika;
	public GameObject[] prefPlanets;
	public GameObject[] prefRocks;
	public GameObject menuPause,menuExit,btnPauseObj;
	public AudioSource audioBanana;
	public Text txtScore;


	float gAcc=300; //gravity acceleration
	float maxPlayerX=200;
	/// <summary>
	/// Vertical gap between consecutive spawned platforms; it grows by 1 after every spawn, so the
	/// gaps run 150, 151, 152 and so on.
	/// </summary>
	float platformStepY=150;
	/// <summary>
	/// Local y where the next platform is placed; advanced by platformStepY after each spawn.
	/// </summary>
	float platformTopY=-350;
	float cloudStepY=600;
	float cloudTopY1=-500;
	/// <summary>
	/// Starts at 0, so the rock layer begins 500 units above the planet layer.
	/// </summary>
	float cloudTopY2;

	int score=0;
	float playerSpeedX;
	float playerSpeedY;
	ArrayList items;
	/// <summary>
	/// Screen.width/480, e.g. 2 on a 960-pixel-wide screen; multiplies the horizontal speed limits
	/// and the jump velocity.
	/// </summary>
	float scale=1;

	// Use this for initialization
	void Start () {
	
		Screen.sleepTimeout=SleepTimeout.NeverSleep;

		Init ();
		InitClouds ();

		//fit game to screen
		scale=Screen.width/480f;
		

	}
	
	// Update is called once per frame
	void Update () {

		UpdateItemsAndPlayer ();

		player.GetComponent<Rigidbody2D>().AddForce(Vector2.down*3*Time.deltaTime);



		// Camera follow: while rising above 0, the player is pinned at y 0 and the overshoot moves
		// the world instead. At y 40, items scroll down by 40, planets by 8 and rocks by 20.
		if(player.transform.localPosition.y>0){
			if(player.GetComponent<Rigidbody2D>().velocity.y>0){
			itemsContainer.transform.localPosition=new Vector3(0,itemsContainer.transform.localPosition.y-(player.transform.localPosition.y),0);
			items1Container.transform.localPosition=new Vector3(0,items1Container.transform.localPosition.y-(player.transform.localPosition.y*0.2f),0);
			items2Container.transform.localPosition=new Vector3(0,items2Container.transform.localPosition.y-(player.transform.localPosition.y*0.5f),0);
			player.GetComponent<Rigidbody2D>().MovePosition(new Vector2 (player.transform.position.x, 0));
			player.transform.localPosition=new Vector2 (player.transform.localPosition.x, 0);
			}
		}

		// Runs after the scroll, so platforms pushed below -500 this frame are recycled at once.
		UpdateItems ();

		if (Input.GetKeyDown (KeyCode.Escape)) {
			// While the game-over menu is shown, Escape does nothing; otherwise a timeScale of 0
			// marks the paused state.
			if(!menuExit.activeInHierarchy){
				if(Time.timeScale==0){
					HidePauseMenu();
				}else{
					ShowPauseMenu();
				}
			}
		}


	
	}

	public void Init(){

		items=new ArrayList();
		
		platformTopY=-350;
		// Lays the first 30 platforms at -350, -200, -49 and so on. platformStepY is not reset
		// here, so a second call continues with the wider gaps.
		for(int i=0;i<30;i++){
			float px=Random.Range(-300, 300);
			AddItem(0,px,platformTopY);
			platformTopY=platformTopY+platformStepY;
			platformStepY=platformStepY+1;
		}



	}

	public void AddItem(int type,float x,float y){

		GameObject newItem=null;

		if(type==1){
			newItem=(GameObject)Instantiate(prefBanana,new Vector3(0,0,0),Quaternion.identity);
		}else{
			newItem=(GameObject)Instantiate(prefPlatform[Random.Range(0,prefPlatform.Length)],new Vector3(0,0,0),Quaternion.identity);

		}

		// Parenting before setting localPosition keeps coordinates relative to the scrolling
		// container.
		newItem.transform.SetParent(itemsContainer.transform);
		newItem.transform.localPosition=new Vector3 (x, y, 0);
		newItem.transform.localScale= new Vector3(1,1,1);

		//add to list
		items.Add(newItem);
		
		
	}

	public void UpdateItems(){
		int r=0;

		//remove old items
		foreach (Transform child in itemsContainer.transform){
			// Uses world position, so the threshold is independent of how far the container has
			// scrolled.
			if(child.position.y<-500){
				Destroy(child.gameObject);
				r=r+1;
			}
		}

		//add new items
		for(int i=0;i<r;i++){
			float px=Random.Range(-300, 300);
			AddItem(0,px,platformTopY);
			platformTopY=platformTopY+platformStepY;
			platformStepY=platformStepY+1;
		}

	}

	public void InitClouds(){

		for(int i=0;i<30;i++){
			float px=Random.Range(-300, 300);
			AddCloud(0,px,cloudTopY1);
			// Both layers share the same x, with 600 units between rows.
			AddCloud(1,px,cloudTopY2);
			cloudTopY1=cloudTopY1+cloudStepY;
			cloudTopY2=cloudTopY2+cloudStepY;
		}

	}

	public void AddCloud(int type,float x,float y){
		
		GameObject newItem=null;

		if(type==0){
			newItem=(GameObject)Instantiate(prefPlanets[Random.Range(0,prefPlanets.Length)],new Vector3(0,0,0),Quaternion.identity);

			newItem.transform.SetParent(items1Container.transform);


		}else{
			newItem=(GameObject)Instantiate(prefRocks[Random.Range(0,prefRocks.Length)],new Vector3(0,0,0),Quaternion.identity);

			newItem.transform.SetParent(items2Container.transform);

		}

		newItem.transform.localPosition=new Vector3 (x, y, 0);

	}

	public void UpdateItemsAndPlayer(){

		float deltaX=0;

		// Right overrides left, and tilt beyond 0.1 overrides both with its analog value.
		if (Input.GetKey("left")) {
			deltaX=-1;
		}
		if (Input.GetKey("right")) {
			deltaX=1;
		}
		if(Mathf.Abs(Input.acceleration.x)>0.1f){
			deltaX=Input.acceleration.x;
		}



		playerAnim.SetFloat("velY",player.GetComponent<Rigidbody2D>().velocity.y);



		// Damping factor 1-10*dt, clamped to [0,1]: about 0.83 at 60 fps. The added push of
		// deltaX*100000*dt*scale (about 1667 at 60 fps) far exceeds the ±300*scale clamp, so a key
		// press reaches full speed at once.
		playerSpeedX=playerSpeedX*Mathf.Clamp01(1-10*Time.deltaTime);
		playerSpeedX=playerSpeedX+deltaX*100000*Time.deltaTime*scale;
		playerSpeedX=Mathf.Clamp(playerSpeedX,-300*scale,300*scale);

		// Beyond ±330 only outward motion is stopped, so the player can still move back toward the
		// centre.
		if(playerSpeedX>0){
			if(player.transform.localPosition.x>330){
				playerSpeedX=0;
			}
		}
		if(playerSpeedX<0){
			if(player.transform.localPosition.x<-330){
				playerSpeedX=0;
			}
		}


		player.GetComponent<Rigidbody2D>().velocity=new Vector2(playerSpeedX,player.GetComponent<Rigidbody2D>().velocity.y);
		

		txtScore.text=""+score;
	}

	public void MoveAllItems(float delta){
		for(int i=0;i<items.Count;i++){
			GameObject obj=(GameObject)items[i];
			obj.transform.localPosition=obj.transform.localPosition+new Vector3(0,delta,0);
		}
	}

	public void Jump(){
		playerAnim.SetTrigger("jump");

		playerSpeedY=400*scale;

		score=score+100;

		player.GetComponent<Rigidbody2D>().velocity=new Vector2(player.GetComponent<Rigidbody2D>().velocity.x,1000*scale);
	}

	public void CollideEvent(GameObject obj){

		// Dispatches on name substrings. Any other object counts as a platform and bounces the
		// player only while falling, so rising through a platform does not jump.
		if(obj.name.Contains("sprBorderBottom")){
			GameEnd();
		}else if(obj.name.Contains("sprBanana")){
			audioBanana.Play();
			Destroy(obj);
			score=score+1000;
		}else{
			if(player.GetComponent<Rigidbody2D>().velocity.y<0){
				Jump();
			}
		}



	}

	public void GameEnd(){
		menuExit.SetActive(true);
		btnPauseObj.SetActive(false);
		player.SetActive(false);
		Time.timeScale=0;
	}

	/// <summary>
	/// Time.timeScale is global and keeps its value across scene loads, so it is restored before
	/// loading.
	/// </summary>
	public void btnExitToMenu(){
		Time.timeScale=1;
		SceneManager.LoadScene("Main",LoadSceneMode.Single);
		
	}


	//=========================================================================

	public void ShowPauseMenu(){
		Debug.Log("Show pause menu");

		Time.timeScale=0;
		btnPauseObj.SetActive(false);
		menuPause.gameObject.SetActive(true);		
	}

	public void HidePauseMenu(){

		Debug.Log("Hide pause menu");

		Time.timeScale=1;
		btnPauseObj.SetActive(true);
		menuPause.gameObject.SetActive(false);		
	}

	public void ShowScores(){
		PlayerPrefs.SetInt("SCORE_SCR",1);
		// The score reaches the scores scene through these PlayerPrefs keys.
		PlayerPrefs.SetInt("NEW_SCORE",score);
		SceneManager.LoadScene("scores");
	}
}
