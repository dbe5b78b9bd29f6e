/*
 * Each test starts in Main, clicks into the game scene and waits one frame so the scene's Start
 * runs, then moves the player or sends input and checks score, containers, menus and
 * Time.timeScale.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class JumpGameTests {
	GameManager gm;
	GameObject player;
	Rigidbody2D body;

	public JumpGameTests() {
		Play.Scene("Main");
		// The click asks for a scene load, which the runner performs at the end of that same
		// click.
		Host.Do("click btnJumpGame");
		Host.Do("wait 0.02");
		gm = Play.Find<GameManager>();
		player = gm.player;
		body = player.GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// Instantiate appends (Clone), so this counts spawned platforms and skips the template.
	/// </summary>
	static IEnumerable<GameObject> Platforms() => Runner.objects.Where(g => g.name == "sprPlatform(Clone)");

	[Fact]
	public void TheJumpGameOpensWithThirtyPlatforms() {
		Assert.Equal("game", Runner.scene);
		Assert.Equal(30, Platforms().Count());
	}

	[Fact]
	public void FallingOntoAPlatformBouncesAndScoresButRisingThroughItDoesNot() {
		// Starting 70 below the second platform and rising, the player passes through it, which
		// must not score; the fall back onto it must score 100 and bounce upward.
		player.transform.position = Platforms().ElementAt(1).transform.position + new Vector3(0, -70, 0);
		body.velocity = new Vector2(0, 600);
		Host.Do("wait 0.3");
		Assert.Equal("0", gm.txtScore.text);
		Assert.True(Play.Within(1.5f, () => gm.txtScore.text == "100"));
		Assert.True(body.velocity.y > 0);
	}

	[Fact]
	public void ABananaScoresAThousandWithItsSoundAndIsGoneAndTheScoreIsStored() {
		// The template banana sits under an inactive parent, so the first active one is the banana
		// placed in the scene.
		var banana = Runner.objects.First(g => g.name == "sprBanana" && g.activeInHierarchy);
		player.transform.position = banana.transform.position;
		body.velocity = new Vector2(0, 50);
		Host.Do("wait 0.02");
		Assert.Equal("1000", gm.txtScore.text);
		Assert.True(gm.audioBanana.isPlaying);
		Assert.False(banana);
		Host.Do("click ShowScores");
		Assert.Equal(1, PlayerPrefs.GetInt("SCORE_SCR"));
		Assert.Equal(1000, PlayerPrefs.GetInt("NEW_SCORE"));
	}

	[Fact]
	public void RisingAboveTheMiddleScrollsTheWorldDownAndReplacesTheLowPlatforms() {
		float top = Platforms().Max(g => g.transform.localPosition.y);
		player.transform.position = new Vector3(0, 300, 0);
		body.velocity = new Vector2(0, 500);
		Host.Do("wait 0.02");
		float shift = gm.itemsContainer.transform.position.y;
		Assert.True(shift < -300);
		// items2Container must have moved half as far as itemsContainer, checked to two decimal
		// places.
		Assert.Equal(shift * 0.5f, gm.items2Container.transform.position.y, 2);
		Assert.Equal(30, Platforms().Count());
		Assert.True(Platforms().Min(g => g.transform.position.y) >= -500);
		Assert.True(Platforms().Max(g => g.transform.localPosition.y) > top);
	}

	[Fact]
	public void RightMovesThePlayerUntilPastTheEdgeAndTiltingSteersBack() {
		body.gravityScale = 0;
		body.velocity = new Vector2(0, 0);
		player.transform.position = new Vector3(0, -300, 0);
		// Two seconds at 50 frames a second is 100 frames of held right; the tilt then stays at -1
		// until reset.
		Host.Do("key right 2");
		Assert.InRange(player.transform.position.x, 330, 340);
		Host.Do("tilt -1");
		Host.Do("wait 0.5");
		Host.Do("tilt 0");
		Assert.True(player.transform.position.x < 250);
	}

	[Fact]
	public void TheBottomBorderEndsTheGameAndTheMenuLeadsBackToMain() {
		// The border's top is at -460 and the player's bottom at -480 here, so they overlap in the
		// next frame.
		player.transform.position = new Vector3(0, -440, 0);
		Host.Do("wait 0.02");
		Assert.True(gm.menuExit.activeInHierarchy);
		Assert.False(gm.btnPauseObj.activeInHierarchy);
		Assert.Equal(0, Time.timeScale);
		Host.Do("key escape");
		Assert.False(gm.menuPause.activeInHierarchy);
		Host.Do("click btnExitToMenu");
		Assert.Equal("Main", Runner.scene);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void EscapeOpensAndClosesThePauseMenu() {
		Host.Do("key escape");
		Assert.True(gm.menuPause.activeInHierarchy);
		Assert.Equal(0, Time.timeScale);
		Host.Do("key escape");
		Assert.False(gm.menuPause.activeInHierarchy);
		Assert.Equal(1, Time.timeScale);
	}
}
