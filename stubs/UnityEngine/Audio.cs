// Stand-in for the Unity engine: audio sources print what they play; the microphone records what the host hands it.
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
		internal float[] data;
		public int samples, channels, frequency;
		public float length => (float)samples / frequency;
		public bool isReadyToPlay => true;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) =>
			frequency <= 0 ? throw new System.ArgumentException("Frequency in created clip must be greater than 0") : new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

		public bool GetData(float[] data, int offsetSamples) {
			for (int i = 0; i < data.Length; i++) data[i] = this.data[(offsetSamples + i) % this.data.Length];
			return true;
		}

		public bool SetData(float[] data, int offsetSamples) {
			for (int i = 0; i < data.Length; i++) this.data[(offsetSamples + i) % this.data.Length] = data[i];
			return true;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		float end = -1;
		public bool isPlaying => Time.unscaledTime < end;

		public void Play() => PlayDelayed(0);

		/// <summary>
		/// Nothing is heard in this stub: it only logs and sets when isPlaying turns false, unlike
		/// Unity, which plays the clip.
		/// </summary>
		public void PlayDelayed(float delay) {
			end = Time.unscaledTime + delay + clip.length / pitch;
			Debug.Log(gameObject.name + " plays " + clip.name + ", " + clip.length + " s at pitch " + pitch);
		}
	}

	public static class Microphone {
		static AudioClip clip;
		static bool loop, recording;
		static int position, frames;
		static Queue<float> heard = new();
		public static string[] devices = { "Microphone" };

		public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) => minFreq = maxFreq = 0;

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) {
			clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false, false);
			Microphone.loop = loop;
			recording = true;
			position = frames = 0;
			return clip;
		}

		public static void End(string deviceName) => recording = false;

		public static bool IsRecording(string deviceName) => recording;

		public static int GetPosition(string deviceName) => recording ? position % clip.samples : 0;

		public static void Hear(float[] samples) => heard = new(samples);

		/// <summary>
		/// Samples come from the queue Hear fills, then silence, not from a device as in Unity.
		/// </summary>
		internal static void Record() {
			for (frames++; recording && position < frames * clip.frequency / Runner.framesPerSecond; position++) {
				if (!loop && position == clip.samples) recording = false;
				else clip.data[position % clip.samples] = heard.Count > 0 ? heard.Dequeue() : 0;
			}
		}
	}
}
