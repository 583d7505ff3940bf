/*
 * Each test starts a game through JobTests helpers, drives it with clicks, right-clicks, slider
 * values and simulated time, then checks the shared Global state and the scene's fields. The first
 * test generates 100 random games and checks how cuts and orders are laid out; the others use the
 * fixed test layout.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static JobTests;

// The rules the jobs rest on.
public class RuleTests
{
	[Fact]
	public void NewGames_SendCutsLaterOnTheLineWithOneOrderEach()
	{
		bool inlandEmpireGotCuts = false;
		// Layouts are random, so 100 games are checked, and the tile-2 case only has to appear in
		// one of them.
		for (int game = 0; game < 100; game++)
		{
			NewGame();
			// Each cut but the player's on its own spot; Sparks sends two at most.
			Assert.Equal(Global.Cuts.Count - 1, Global.Cuts.Skip(1).Select(C => C.CS.NorthCar.transform.position).Distinct().Count());
			Assert.InRange(Global.Cuts.Count(C => Tile(X(C.ES.NorthEnd)) == 8), 0, 2);
			// Destinations 1 to 5 map to Orders[0] to Orders[4], and each order list has as many
			// entries as there are cuts bound for that destination.
			for (int T = 1; T <= 5; T++)
				Assert.Equal(Global.Cuts.Count(C => (int)C.Destination == T), Global.Orders[T - 1].Count);
			// Each cut's south end must be on a lower tile than its iDestSprite.
			Assert.All(Global.Cuts, C => Assert.True(Tile(X(C.ES.SouthEnd)) < C.iDestSprite));
			inlandEmpireGotCuts |= Global.Cuts.Any(C => Tile(X(C.ES.NorthEnd)) == 2);
		}
		Assert.True(inlandEmpireGotCuts);
	}

	[Fact]
	public void MakeTrain_FollowsTheChainBothWays()
	{
		GameScene scene = NewGame(test: true);
		Click(311.25f, 0);      // loco 0 north to loco 1 south
		Assert.Equal(Global.enumLocoState.HELPER, Global.Locos[1].LS.LocoState);
		Assert.Same(Global.Locos[1].ES.NorthEnd, scene.RMS.TrainNorthEnd);
		Click(288.75f, 0);      // cut 0 north to loco 0 south
		Assert.Same(Global.Cuts[0].ES.SouthEnd, scene.RMS.TrainSouthEnd);

		// The helper pushes and brakes with the player: twice the force on the same train.
		scene.Throttle.value = 10;
		Run(1);
		// This takes loco 1 to have the same mass as loco 0.
		float mass = Global.Locos[0].LS.RB2.mass * 2 + Global.Cuts[0].CS.Cars.Sum(C => C.GetComponent<Rigidbody2D>().mass);
		// After one second the velocity must be between 97% and 100% of 2 × 80 / mass.
		Assert.InRange(Global.Locos[0].LS.RB2.velocity.x, 2 * 80 / mass * 0.97f, 2 * 80 / mass);
		scene.Brake.value = 1;
		Run(0.1f);
		float before = Global.Locos[0].LS.RB2.velocity.x;
		Run(0.02f);
		// Over 0.02 s the velocity scales by 1 − 2 × 0.49 / mass × 0.02, checked to 3 decimal
		// places.
		Assert.Equal(before * (1 - 2 * 0.49f / mass * 0.02f), Global.Locos[0].LS.RB2.velocity.x, 3);

		Click(X(Global.Locos[0].ES.NorthEnd), 0);      // uncouple loco 1
		Assert.Equal(Global.enumLocoState.IDLE, Global.Locos[1].LS.LocoState);
		Assert.Same(Global.Locos[0].ES.NorthEnd, scene.RMS.TrainNorthEnd);
		Assert.Same(Global.Cuts[0].ES.SouthEnd, scene.RMS.TrainSouthEnd);
	}

	[Fact]
	public void ChangeLoco_HelperAtOnceIdleOnlyWhenStopped()
	{
		GameScene scene = NewGame(test: true);
		// Right-clicking the loco already in use changes nothing and plays no sound.
		RightClick(Global.Locos[0].GO);
		Assert.Equal(0, Global.iPlayer);
		Assert.Empty(Sounds(scene));

		Click(311.25f, 0);
		scene.Throttle.value = 2;
		Run(1);
		RightClick(Global.Locos[1].GO);
		Assert.Equal(1, Global.iPlayer);
		Assert.Equal(Global.enumLocoState.HELPER, Global.Locos[0].LS.LocoState);
		Assert.Equal("player", Global.Locos[1].SR.sprite.name);

		RightClick(Global.Locos[2].GO);
		Assert.Equal(1, Global.iPlayer);
		Assert.True(scene.RMS.LocoMovingPanel.activeSelf);
		// While the train moves, the panel stays up for more than 2.9 s and less than 3.1 s.
		Run(2.9f);
		Assert.True(scene.RMS.LocoMovingPanel.activeSelf);
		Run(0.2f);
		Assert.False(scene.RMS.LocoMovingPanel.activeSelf);

		scene.Brake.value = 1;
		// Sixty seconds of full brake stops the train, so the switch to loco 2 goes through and
		// loco 1 becomes idle.
		Run(60);
		RightClick(Global.Locos[2].GO);
		Assert.Equal(2, Global.iPlayer);
		Assert.Equal(Global.enumLocoState.PLAYER, Global.Locos[2].LS.LocoState);
		Assert.Equal(Global.enumLocoState.IDLE, Global.Locos[1].LS.LocoState);
	}

	[Fact]
	public void SpeedReadout_LagsASuddenChange()
	{
		GameScene scene = NewGame();
		scene.Throttle.value = 20;
		Run(0.5f);
		float shown = int.Parse(scene.SpeedText.text);
		float speed = Global.Locos[0].LS.RB2.velocity.x * 1.1185f;
		// After 0.5 s the readout must show only 40% to 60% of the scaled speed.
		Assert.InRange(shown, speed * 0.4f, speed * 0.6f);
	}
}
