using UnityEngine;
using Xunit;

public class RaceTests {
	[Fact]
	public void LapsAndTimes () {
		World.Start(2);
		var gc = World.Find<GameControl>();
		Game.Run(70);
		Assert.Equal(3, gc.GameState);
		Assert.Equal(2, gc.CarCtrl[0].laps);
	}
}
