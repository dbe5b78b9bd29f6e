/*
 * Feeds the microphone queue and checks that Main listens, talks back exactly the loud samples it
 * heard and starts recording again, and that pitch and focus changes reach the voice source.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TalkBackTests {
	Main main;
	TalkingGameEngine talk;
	/// <summary>
	/// Every sample is nonzero and distinct, rising from 0.5, so the order of the played-back data
	/// can be checked.
	/// </summary>
	float[] loud = Enumerable.Range(0, 11000).Select(i => 0.5f + i / 100000f).ToArray();

	public TalkBackTests() {
		Play.Scene("Main");
		main = Play.Find<Main>();
		talk = Play.Find<TalkingGameEngine>();
	}

	[Theory]
	[InlineData(0)]
	[InlineData(7700)]
	public void ALoudStretchIsHeardThenSaidBackAndTheMicrophoneListensAgain(int pause) {
		// One silent stretch of 11000 samples, then five 2200-sample chunks each followed by the
		// pause, which the extra time in the next wait allows for.
		Microphone.Hear(new float[11000].Concat(loud.Chunk(2200).SelectMany(c => c.Concat(new float[pause]))).ToArray());
		Assert.True(Play.Within(2, () => main.currAnim == 2));
		Assert.True(Play.Within(3 + pause * 5 / 11000f, () => main.currAnim == 11));
		var clip = talk.audioPlaying.clip;
		var data = new float[clip.samples];
		clip.GetData(data, 0);
		// Dropping zeros must leave exactly the loud samples, so the pauses and the silence are
		// not played back.
		Assert.Equal(loud, data.Where(s => s != 0));
		Assert.True(talk.audioPlaying.isPlaying);
		Assert.False(Microphone.IsRecording(null));
		Host.Do("wait " + (clip.length + 0.05f));
		Assert.Equal(0, main.currAnim);
		Assert.True(Microphone.IsRecording(null));
	}

	[Fact]
	public void NothingIsAnalysedOutsideTheNormalState() {
		Host.Do("wait 0.02");
		Host.Do("click btnPiano");
		Microphone.Hear(loud);
		Host.Do("wait 2");
		Assert.Equal(10, main.currAnim);
		Assert.Null(talk.blowDisplay.text);
	}

	[Fact]
	public void ChangePitchSwitchesBetweenTheTwoHighVoices() {
		Host.Do("click btnChangePitch");
		Assert.Equal(1.8f, talk.audioPlaying.pitch);
		Host.Do("click btnChangePitch");
		Assert.Equal(1.6f, talk.audioPlaying.pitch);
	}

	[Fact]
	public void LosingFocusStopsTheMicrophoneAndMutesTheVoiceUntilItComesBack() {
		Host.Do("wait 0.1");
		Host.Do("focus false");
		Assert.False(Microphone.IsRecording(null));
		Assert.Equal(0, talk.audioPlaying.volume);
		Host.Do("focus true");
		Assert.True(Microphone.IsRecording(null));
		Assert.Equal(1, talk.audioPlaying.volume);
	}
}
