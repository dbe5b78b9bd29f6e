// The host's part, in place of the Unity player: builds the scenes in code and feeds the player's input, one command a line.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

Host.Start();
// Stops once input ends or the game calls Application.Quit.
for (string line; !Application.quitCalled && (line = Console.ReadLine()) != null;) Host.Do(line);

/// <summary>
/// Registers how each scene is built and turns a text command into input, time or clicks for the
/// runner; the tests drive it the same way.
/// </summary>
public static class Host {
	public static void Start() {
		Runner.scenes["Intro"] = () => Add<Intro>("Intro");
		Runner.scenes["Main"] = MainScene;
		Runner.scenes["game"] = GameScene;
		// Time.timeScale is static, so a paused run would otherwise carry 0 into the next.
		Time.timeScale = 1;
		Runner.Load("Intro");
	}

	public static void Do(string line) {
		// A blank line falls to the unknown-command message; a command missing its required
		// argument throws when a[1] is read.
		var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (a.Length > 0 ? a[0] : "") {
		// Run gives 50 frames a second and at least one, so wait 0.02 is a single frame.
		case "wait": Runner.Run(float.Parse(a[1])); break;
		case "key": Runner.Key(a[1], a.Length > 2 ? float.Parse(a[2]) : 0); break;
		case "click": Runner.Click(a[1], a.Length > 2 ? int.Parse(a[2]) : null); break;
		case "show": Console.Write(Runner.Show()); break;
		case "mic": Microphone.Hear(Wav(a[1])); break;
		case "focus":
			// Every live behaviour gets both messages, pause being the opposite of focus.
			Runner.SendAll("OnApplicationFocus", bool.Parse(a[1]));
			Runner.SendAll("OnApplicationPause", !bool.Parse(a[1]));
			break;
		case "tilt": Input.acceleration.x = float.Parse(a[1]); break;
		default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	/// <summary>
	/// Walks the RIFF chunks from byte 12, each an 8-byte header with its size at offset 4, to the
	/// one starting da; a 16-byte chunk at 12 puts the next at 12 + 8 + 16 = 36.
	/// </summary>
	static float[] Wav(string file) {
		var b = File.ReadAllBytes(file);
		int p = 12;
		while (b[p] != 'd' || b[p + 1] != 'a') p += 8 + BitConverter.ToInt32(b, p + 4);
		var samples = new float[BitConverter.ToInt32(b, p + 4) / 2];
		// Each 16-bit sample is scaled by 1/32768, so 16384 becomes 0.5; the count is the chunk's
		// byte size halved.
		for (int i = 0; i < samples.Length; i++) samples[i] = BitConverter.ToInt16(b, p + 8 + 2 * i) / 32768f;
		return samples;
	}

	static void MainScene() {
		// Main is created before TalkingGameEngine, so Runner.Click tries it first when both have
		// the clicked method.
		var main = Add<Main>("Main");
		main.pnlPause = Obj("pnlPause", false);
		main.pnlGUILeft = Obj("pnlGUILeft");
		main.pnlGUIRight = Obj("pnlGUIRight");
		main.pnlGUIPiano = Obj("pnlGUIPiano", false);
		main.pnlPaino = Obj("pnlPaino", false);
		main.playerAnim = Add<Animator>("player");
		main.audioOuch = Sound("audioOuch", "ouch");
		main.audioSneeze = Sound("audioSneeze", "sneeze");
		main.audioFart = Sound("audioFart", "fart");
		main.audioPiano = new AudioSource[7];
		for (int i = 0; i < 7; i++) main.audioPiano[i] = Sound("audioPiano" + i, "note " + "CDEFGAB"[i]);
		var talk = Add<TalkingGameEngine>("TalkingGameEngine");
		talk.playerController = main;
		talk.audioPlaying = talk.gameObject.AddComponent<AudioSource>();
		talk.audioPlaying.pitch = 1.6f;
		talk.resultDisplay = Add<Text>("resultDisplay");
		talk.blowDisplay = Add<Text>("blowDisplay");
		talk.testDisplay = Add<Text>("testDisplay");
	}

	static void GameScene() {
		var gm = Add<GameManager>("GameManager");
		var player = gm.player = Box("player", 80, 80, null);
		player.transform.position = new Vector3(0, -100, 0);
		// With gravityScale 100 the runner pulls the player down at 981 units a second squared.
		player.AddComponent<Rigidbody2D>().gravityScale = 100;
		gm.playerAnim = player.AddComponent<Animator>();
		player.AddComponent<PlayerManager>().gm = gm;
		gm.itemsContainer = Obj("itemsContainer");
		gm.items1Container = Obj("items1Container");
		gm.items2Container = Obj("items2Container");
		// The inactive parent keeps the templates out of play; clones from Instantiate get no
		// parent and so are active.
		var prefabs = Obj("prefabs", false);
		gm.prefPlatform = new[] { Box("sprPlatform", 160, 20, prefabs) };
		gm.prefBanana = Box("sprBanana", 40, 40, prefabs);
		gm.prefPlanets = new[] { Obj("planet", true, prefabs) };
		gm.prefRocks = new[] { Obj("rock", true, prefabs) };
		// This banana sits in itemsContainer so it moves with that container.
		Box("sprBanana", 40, 40, gm.itemsContainer).transform.localPosition = new Vector3(0, 100, 0);
		Box("sprBorderBottom", 2000, 40, null).transform.position = new Vector3(0, -480, 0);
		gm.menuPause = Obj("menuPause", false);
		gm.menuExit = Obj("menuExit", false);
		gm.btnPauseObj = Obj("btnPauseObj");
		gm.audioBanana = Sound("audioBanana", "banana");
		gm.txtScore = Add<Text>("txtScore");
	}

	static GameObject Obj(string name, bool active = true, GameObject parent = null) {
		var g = new GameObject(name);
		g.SetActive(active);
		g.transform.SetParent(parent?.transform);
		return g;
	}

	static T Add<T>(string name) where T : Component, new() => Obj(name).AddComponent<T>();

	static GameObject Box(string name, float width, float height, GameObject parent) {
		var g = Obj(name, true, parent);
		// The collider is a box of this size centred on the object.
		g.AddComponent<Collider2D>().size = new Vector2(width, height);
		return g;
	}

	static AudioSource Sound(string name, string clip) {
		var source = Add<AudioSource>(name);
		// 11000 samples at 11000 Hz make every clip one second long, which is how long isPlaying
		// stays true at pitch 1.
		source.clip = AudioClip.Create(clip, 11000, 1, 11000, false, false);
		return source;
	}
}
