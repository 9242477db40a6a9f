/*
 * Steps the first scene until it gives way to StartGame, recording each loading percentage shown,
 * and checks the readings end at 100, number over 60 and never fall.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTest
{
    [Fact]
    public void BootBarRisesToFullThenStartGameIsActive()
    {
        Play.Start(Scenes.First);
        List<int> seen = new List<int>();
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name == Scenes.First; i++)
        {
            Host.Step();
            string text = Scenes.Text("TextNotice");
            // "Loading... " is 11 characters long, so a notice of "Loading... 42%" gives 42 once
            // the percent sign is trimmed.
            if (text != null && text.StartsWith("Loading... "))
                seen.Add(int.Parse(text.Substring(11).TrimEnd('%')));
        }
        Assert.Equal("StartGame", SceneManager.GetActiveScene().name);
        Assert.Equal(100, seen[seen.Count - 1]);
        Assert.True(seen.Count > 60, "the bar takes at least a second or two");
        for (int i = 1; i < seen.Count; i++) Assert.True(seen[i] >= seen[i - 1]);
    }
}
