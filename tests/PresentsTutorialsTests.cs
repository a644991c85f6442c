using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PresentsTutorialsTests
{
    readonly ITestOutputHelper m_out;
    public PresentsTutorialsTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void Explore()
    {
        var log = new System.IO.StringWriter();
        var old = Console.Out;
        Console.SetOut(log);
        try
        {
            using (var game = new GameSession())
            {
                game.PlayIntro();
                ClickerGameController.Instance.AddCash(1e7);
                game.Run("send HUD/BuyMultiplier OnClick", "send HUD/BuyMultiplier OnClick", "send Room0/Unpurchased/BuyButton OnPointerClick", "wait 1");
                for (int i = 0; i < 3; i++) game.Run("send Room0/Purchased/BuyMoreButton OnPointerClick", "wait 1");
                m_out.WriteLine(game.Run("show Room0"));
                game.Run("send Room1/Unpurchased/BuyButton OnPointerClick", "wait 11");
            }
        }
        finally
        {
            Console.SetOut(old);
            foreach (var l in log.ToString().Split('\n')) if (l.Contains("Achievements") || l.Contains("Exception") || l.Contains("rror")) m_out.WriteLine(l);
        }
    }
}
