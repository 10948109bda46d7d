using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuStartsWithItsLabelsCoinsDemoFightersMusicAndMissions()
    {
        Assert.Contains("Adventure", Labels());
        Assert.Contains("Endless", Labels());
        Assert.Equal("0", game.shopcoin.lbCoin.text);
        Assert.Equal(game.buttonAdventure.to, game.buttonAdventure.transform.localPosition);
        Assert.True(Find<MusicBox>().GetComponent<AudioSource>().isPlaying);
        Assert.Equal(3, game.dailyMission.missions.Length);
        EngineLoop.Run(10);
        NoExceptions();
    }
}
