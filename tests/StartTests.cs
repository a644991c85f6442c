/*
 * Checks that a new game session shows the starting cash on the HUD, and that restarting reads
 * game data from storage over the bundled resource.
 */
using MelriLor.Core.Storage;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesGameReadyWithStartingCash()
    {
        using (var game = new GameSession())
        {
            Assert.Equal(4, ClickerGameController.Instance.CurrentCashTotal);
            Assert.Contains("CashLabel \"4.00\"", game.Run("show HUD"));
        }
    }

    [Fact]
    public void StartLoadsTheInitialDataInStorageInsteadOfTheBundledFile()
    {
        using (var game = new GameSession())
        {
            Assert.Contains("Cost \"1,000.00\"", game.Run("show Venue1/Casino"));
            string data = ((TextAsset)Resources.Load("game_data")).text;
            // Raises Casino_2's cost from 1000 to 2000 in a copy of the bundled data, so the later
            // cost check shows which source was read.
            KeyValueStorage.SetValue("InitialData", data.Replace("[\"Casino_2\", 1000,", "[\"Casino_2\", 2000,"));
            KeyValueStorage.Flush();

            game.Start();
            Assert.Contains("Cost \"2,000.00\"", game.Run("show Venue1/Casino"));
        }
    }
}
