/*
 * Checks the title screen and the level-wide controls: the seagull's rise and sway, the key that
 * starts the beach level, GameManager's references with its Escape and R handling, and how the
 * input layer maps keys, gamepad axes and named settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TitleAndControlTests
{
	[Fact]
	public void TitleSeagullRisesSwaysAndAKeyLoadsTheBeach()
	{
		Game.Load(0);
		Transform meeuw = Game.Find("meeuw").transform;
		Vector3 start = meeuw.position;
		Game.Run(360);
		Assert.True(meeuw.position.y > start.y + 1);
		Assert.NotEqual(0, meeuw.rotation.eulerAngles.y);
		// Space stops the menu music at once, but level 1 loads on the 152nd frame after the press
		// (1 + 150 + 1); the two checks pin that delay from both sides.
		Game.Run(1, KeyCode.Space);
		Assert.False(Game.Get<AudioSource>("menu").isPlaying);
		Game.Run(150);
		Assert.DoesNotContain("level 1", Game.events);
		Game.Run(1);
		Assert.Contains("level 1", Game.events);
		Assert.NotNull(Game.Find("player"));
	}

	[Fact]
	public void TitleIgnoresKeysBeforeItListens()
	{
		Game.Load(0);
		// Space is held only during the first 360 frames and released afterwards, and even 200
		// frames later the title has not reacted.
		Game.Run(360, KeyCode.Space);
		Game.Run(200);
		Assert.True(Game.Get<AudioSource>("menu").isPlaying);
		Assert.DoesNotContain("level 1", Game.events);
	}

	[Fact]
	public void GameManagerFindsThePlayerAndReloadsOrQuits()
	{
		Game.Load(1);
		Assert.Same(Game.Find("player").transform, GameManager.player);
		Assert.Same(Game.Part("player/graphics/body/head"), GameManager.playerHead);
		Assert.Same(Game.Get<AudioManager>("AudioManager"), GameManager.audioManagerScript);
		// Escape both sets the quit flag and logs "quit"; R then reloads level 0, which is shown
		// by the seagull existing again.
		Game.Run(1, KeyCode.Escape);
		Assert.True(EngineHost.quitRequested);
		Assert.Contains("quit", Game.events);
		Game.Run(1, KeyCode.R);
		Assert.Contains("level 0", Game.events);
		Assert.NotNull(Game.Find("meeuw"));
	}

	[Fact]
	public void InputManagerReadsKeysAndGamepadEveryFrame()
	{
		Game.Load(1);
		// The three flags follow the keys frame by frame: set while X, Z and Space are fed, and
		// all cleared by a frame with none.
		Game.Run(1, KeyCode.X, KeyCode.Z, KeyCode.Space);
		Assert.True(InputManager.sprintButtonHold && InputManager.fireButtonHold && InputManager.wheelieButtonHold);
		Game.Run(1);
		Assert.False(InputManager.sprintButtonHold || InputManager.fireButtonHold || InputManager.wheelieButtonHold);
		// Axes 9 and 10 at 1 together with JoystickButton2 set the same three flags as the
		// keyboard.
		Game.Run(1, new Dictionary<int, float> { { 9, 1 }, { 10, 1 } }, KeyCode.JoystickButton2);
		Assert.True(InputManager.sprintButtonHold && InputManager.fireButtonHold && InputManager.wheelieButtonHold);
	}

	[Fact]
	public void InputSettingsAnswerEveryNameAndRejectOthers()
	{
		Game.Load(1);
		// Feed is called without stepping, so the reads below see the fed state directly: A gives
		// -1, UpArrow gives +1 and axis 4 at 0.5 reads as Horizontal2Gamepad. Known names with
		// nothing fed read 0 or false, and an unknown name throws.
		Input.Feed(new[] { KeyCode.A, KeyCode.UpArrow }, new Dictionary<int, float> { { 4, 0.5f } });
		Assert.Equal(-1, Input.GetAxis("HorizontalKeyboard"));
		Assert.Equal(1, Input.GetAxis("VerticalKeyboard"));
		Assert.Equal(0.5f, Input.GetAxis("Horizontal2Gamepad"));
		foreach (string axis in new[] { "HorizontalGamepad", "VerticalGamepad", "Vertical2Gamepad", "fireGamepad", "wheelieGamepad" })
			Assert.Equal(0, Input.GetAxisRaw(axis));
		foreach (string button in new[] { "sprintGamepad", "attackGamepad", "triggerGamepad" })
			Assert.False(Input.GetButton(button));
		Assert.Throws<ArgumentException>(() => Input.GetAxis("Jump"));
	}
}
