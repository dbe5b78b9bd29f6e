/*
 * Each test loads Main, lets five frames pass and then drives clicks, keys and waits through the
 * host, checking Main's state and currAnim, its panels, the animator and which sounds are playing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainScreenTests {
	Main main;

	public MainScreenTests() {
		Play.Scene("Main");
		main = Play.Find<Main>();
		Host.Do("wait 0.1");
	}

	[Fact]
	public void TheIntroOpensMainAfterFourSeconds() {
		// Host.Start reloads Intro, whose switch to Main must come between 3.9 and 4.1 seconds.
		Host.Start();
		Host.Do("wait 3.9");
		Assert.Equal("Intro", Runner.scene);
		Host.Do("wait 0.2");
		Assert.Equal("Main", Runner.scene);
	}

	[Theory]
	[InlineData("key escape", "key escape")]
	[InlineData("click btnPause", "click btnResume")]
	public void PauseStopsTimeAndTheSneezeUntilResumed(string pause, string resume) {
		Host.Do(pause);
		Assert.True(main.pnlPause.activeInHierarchy);
		Assert.Equal(2, main.state);
		Assert.Equal(0, Time.timeScale);
		// Time.time does not advance at timeScale 0, so nothing scheduled with Invoke comes due.
		Assert.False(Play.Within(40, () => main.currAnim != 0));
		Host.Do(resume);
		Assert.False(main.pnlPause.activeInHierarchy);
		Assert.Equal(1, main.state);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void TheRandomSneezeComesWithinThirtySeconds() {
		Assert.True(Play.Within(30, () => main.currAnim == 8));
		Assert.True(main.audioSneeze.isPlaying);
	}

	[Theory]
	[InlineData("key escape")]
	[InlineData("click btnExitPiano")]
	public void ThePianoOpensOnlyFromIdleAndCloses(string close) {
		// A busy animator must block the piano, so the state stays 1.
		main.playerAnim.state = "talk";
		Host.Do("click btnPiano");
		Assert.Equal(1, main.state);
		main.playerAnim.state = "idle";
		Host.Do("click btnPiano");
		Assert.Equal(3, main.state);
		Assert.True(main.pnlPaino.activeInHierarchy);
		Assert.False(main.pnlGUILeft.activeInHierarchy);
		Host.Do(close);
		Assert.Equal(1, main.state);
		Assert.False(main.pnlPaino.activeInHierarchy);
		Assert.True(main.pnlGUILeft.activeInHierarchy);
	}

	[Fact]
	public void ThePianoKeysPlayTheirOwnNoteOnlyInPianoMode() {
		Host.Do("click btnPianoKey 0");
		Assert.Empty(Playing());
		Host.Do("click btnPiano");
		foreach (var press in new[] { "key {0}", "click btnPianoKey {1}" }) {
			for (int i = 0; i < 7; i++) {
				// The keys s to k and the indices 0 to 6 pick the same notes; each clip lasts one
				// second, so all earlier notes are still playing and the count grows by one.
				Host.Do(string.Format(press, "sdfghjk"[i], i));
				Assert.Equal(i + 1, Playing().Length);
				Assert.Contains(i, Playing());
			}
			// After 1.1 seconds every note has ended before the next round.
			Host.Do("wait 1.1");
		}
	}

	int[] Playing() => Enumerable.Range(0, 7).Where(i => main.audioPiano[i].isPlaying).ToArray();

	[Theory]
	[InlineData("PlayerHappy", 3, 0)]
	[InlineData("PlayerBurp", 6, 0)]
	[InlineData("PlayerKnockout", 4, 0)]
	[InlineData("PlayerYawn", 9, 0)]
	[InlineData("PlayerFart", 5, 3)]
	[InlineData("PlayerSneeze", 8, 1.6)]
	public void EachReactionAnimatesThenGoesBackToIdle(string reaction, int anim, double hold) {
		// The animator is set at once, Main still holds currAnim at 0.48 s and the animator is
		// back at 0 by 0.52 s; for a fart with hold 3, the state must be 4 at 2.92 s and 1 at 3.04
		// s.
		Host.Do("click " + reaction);
		Assert.Equal(anim, main.playerAnim.GetInteger("currAnim"));
		Host.Do("wait 0.48");
		Assert.Equal(anim, main.currAnim);
		Host.Do("wait 0.04");
		Assert.Equal(0, main.playerAnim.GetInteger("currAnim"));
		if (hold == 0) return;
		Host.Do("wait " + (hold - 0.6));
		Assert.Equal(4, main.state);
		Host.Do("wait 0.12");
		Assert.Equal(1, main.state);
	}

	[Fact]
	public void NoReactionWhileTheAnimatorIsBusyAndNoHappyOrKnockoutOutsideTheNormalState() {
		main.playerAnim.state = "talk";
		foreach (var reaction in new[] { "PlayerHappy", "PlayerBurp", "PlayerFart", "PlayerKnockout", "PlayerYawn", "PlayerSneeze" }) {
			Host.Do("click " + reaction);
			Assert.Equal(0, main.currAnim);
		}
		main.playerAnim.state = "idle";
		Host.Do("click PlayerFart");
		// At 0.52 s into the fart's 3-second hold the state is still 4, where happy and knockout
		// must be refused.
		Host.Do("wait 0.52");
		Host.Do("click PlayerHappy");
		Host.Do("click PlayerKnockout");
		Assert.Equal(0, main.currAnim);
		Assert.False(main.audioOuch.isPlaying);
	}

	[Fact]
	public void ExitQuits() {
		// quitCalled is static, so it is cleared before the click.
		Application.quitCalled = false;
		Host.Do("click btnExit");
		Assert.True(Application.quitCalled);
	}
}
