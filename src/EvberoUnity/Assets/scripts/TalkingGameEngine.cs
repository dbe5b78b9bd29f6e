/*
 * Records the microphone into a 60-second clip and, every 0.3 s, measures the energy of newly
 * written samples. When loud sound is followed by silence, the captured span is replayed through
 * audioPlaying, whose pitch btnChangePitch sets, while Main plays talk animations. AnalyzeSound
 * records the start and end positions that PlaySound cuts out. The microphone stops during
 * playback and OnSoundOver restarts it after the clip's length. Analysis runs only while
 * playerController is in state 1, and losing focus stops the microphone and mutes playback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TalkingGameEngine : MonoBehaviour {



	// Main component for recording the audio.
	AudioClip clip;
	public AudioSource audioPlaying;
	public Text resultDisplay;
	public Text blowDisplay;
	public Text testDisplay;
	
	private float startTime = -1;
	private float endTime = -1;
	private int startTimePos=-1;
	private int endTimePos=-1;
	
	public bool isPaused;
	public Main playerController;

	/// <summary>
	/// Only maxFreq gets the initializer; it is the recording and playback sample rate, reassigned
	/// in StartMic.
	/// </summary>
	int minFreq, maxFreq = 11000;
	public int forceRecFrequency;

	private float listeningStartTime;
	private int silentFrames;
	private bool talkingRecording;
	private bool talkingPlaying;
	/// <summary>
	/// Microphone write position at the previous analysis; samples beyond it are new.
	/// </summary>
	private int lastSamplePos;
	private float[] samples;

	// Use this for initialization
	void Start () {

		// StartMic replaces this clip, so samples is sized from the 60 s recording, e.g. 660000
		// floats at 11000 Hz mono.
		clip = AudioClip.Create("Bokisa", 1, 1, maxFreq, false, false);
		StartMic ();
		samples= new float[clip.samples * clip.channels];

		Screen.sleepTimeout=SleepTimeout.NeverSleep;


	}
	
	// Update is called once per frame
	void Update () {
		
		resultDisplay.text = "Recording:"+talkingRecording+" ";
		
	}


	void Awake() {
		//analyze recording peroiodically
		InvokeRepeating("AnalyzeSound", 0.1f, 0.3f);
	}

	public void btnChangePitch(){

		// Toggles between 1.6 and 1.8; any other pitch, such as the default 1, becomes 1.6.
		if (audioPlaying.pitch == 1.6f) {
			audioPlaying.pitch = 1.8f;		
		} else {
			audioPlaying.pitch = 1.6f;		
		}
		
	}

	void StartMic(){
		Debug.Log ("StartMic 123");

		foreach (string device in Microphone.devices) {
			Debug.Log ("Name: " + device);
		}

		Microphone.GetDeviceCaps(null, out minFreq, out maxFreq);
		if (minFreq == 0 && maxFreq == 0)
		{
			//... meaning 44100 Hz can be used as the recording sampling rate
			maxFreq = 44100;
		}

		if (maxFreq >= 44100) {
			maxFreq = 22000;		
		}

		// Whatever the caps gave, the rate becomes 11000 unless forceRecFrequency is positive.
		maxFreq = 11000;
		
		if(forceRecFrequency>0){
			maxFreq=forceRecFrequency;		
		}

		Debug.Log("maxFreq "+maxFreq);

		// Non-looping, so recording stops after 60 s; AnalyzeSound then restarts it.
		clip=Microphone.Start(null, false, 60, maxFreq);
	}
	
	void StopMic(){
		Debug.Log ("StopMic 123");
		Microphone.End(null);
	}
	
	void PlaySound(){
		StopMic ();


		// 100 extra zero samples pad the end. Start 1000 and end 5400 give 4500 floats.
		float[] cuttedSamples=new float[endTimePos-startTimePos+100];

		clip.GetData(samples,0);

		int tel=0;
		for (int i=startTimePos; i<endTimePos; i++) {
			cuttedSamples[tel]=samples[i];
			tel++;
		}

		clip.SetData(cuttedSamples,0);

		// Mono at maxFreq, so 4500 samples at 11000 Hz last about 0.41 s.
		audioPlaying.clip=AudioClip.Create("Bokisa",cuttedSamples.Length, 
		                                   1, maxFreq, false, false);
		
		audioPlaying.clip.SetData(cuttedSamples, 0);


		
		if (!isPaused) {
						talkingPlaying = true;
						audioPlaying.Play ();
				}
		
		if(playerController!=null){

			if(audioPlaying.clip.length>10){
				playerController.PlayerTalk();
			}else{
				playerController.PlayerTalkShort();			
			}

		}
		
		Debug.Log ("PLAYING... "+audioPlaying.clip.length);
		
		// Pitch above 1 plays the audio in length/pitch seconds, so the microphone restarts a
		// little after playback ends.
		Invoke ("OnSoundOver", audioPlaying.clip.length);
	}


	void OnSoundOver(){
		talkingPlaying = false;
		StartMic();	
	
		
		if(playerController!=null){
			Debug.Log("OnSoundOver requesting PlayerIdle");
			playerController.PlayerIdle ();
		}

	}

	void AnalyzeSound(){
		// A missing playerController skips the state check.
		if(playerController && playerController.state!=1){
			return;
		}
		
		if (!Microphone.IsRecording (null)) {
						if (!talkingPlaying) {
								StartMic ();
						}
					
					return;
				}
		
		int pos = Microphone.GetPosition(null);
		testDisplay.text=""+clip.samples+" "+clip.length+" "+clip.isReadyToPlay+" "+clip.channels;

		clip.GetData(samples, lastSamplePos);

		float loudness=0;
		// Sums squared samples without averaging, so the thresholds depend on interval length;
		// about 3300 samples at 11000 Hz. After a restart pos can be below lastSamplePos, and then
		// loudness stays 0.
		for (int i=0; i<(pos-lastSamplePos); i++) {
			loudness=loudness+Mathf.Pow(samples[i],2);
		}

		//STOP RECORDING
		if (talkingRecording&&loudness <= 0.3f ) {
			silentFrames++;

			if(silentFrames>2){
				talkingRecording=false;

				// Backs off by one interval's length: last 30000 and current 33300 give 26700.
				endTimePos=lastSamplePos-(Microphone.GetPosition(null)-lastSamplePos);
				
				PlaySound();
			}
		} else {
			silentFrames=0;
		}
		
		//START NEW RECORDING
		if (!talkingRecording&&loudness > 1f) {

			talkingRecording=true;

			silentFrames=0;

			// Starting at the previous position keeps the interval that crossed the threshold.
			startTimePos=lastSamplePos;
			
			if(playerController!=null){
				playerController.SendMessage("PlayerListen");
			}
			
		}
		
		blowDisplay.text=""+loudness;
		
		// Updated even when PlaySound just ran.
		lastSamplePos = pos;
		
	}


	void OnApplicationFocus(bool focusStatus) {
		if(focusStatus) {
			Debug.Log("Povratak iz pauze");
			StartMic();
			audioPlaying.volume=1;
		}
		else {
			Debug.Log("Odlazak u pauzu");
			StopMic();
			audioPlaying.volume=0;
		}
	}


}
