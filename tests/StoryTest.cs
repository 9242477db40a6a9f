/*
 * Checks the story scene. Taps on the Story object step through its texts until Tutorial1 loads,
 * and the skip button jumps straight there. A language set through LanguageManager.Instance
 * survives a restart of the scene, because the restart uses the same data folder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryTest
{
    [Fact]
    public void EachTapAdvancesAStepAndShowsItsTextThenTheTutorialLoads()
    {
        Play.Start("Story");
        Host.Run(1);
        List<string> texts = new List<string> { Scenes.Text("TextIntro") };
        // At most 20 taps, ending early once the scene leaves Story. A text is kept only when it
        // differs from the last one kept, so a tap that leaves the text unchanged adds nothing;
        // exactly three texts are expected.
        for (int i = 0; i < 20 && SceneManager.GetActiveScene().name == "Story"; i++)
        {
            Play.Tap("Story");
            string text = Scenes.Text("TextIntro");
            // Text returns null when TextIntro is not found, and such frames are skipped.
            if (text != null && text != texts[texts.Count - 1]) texts.Add(text);
            Host.Run(0.6f);
        }
        Assert.Equal(3, texts.Count);
        Assert.Equal("A quiet village lived in peace at the foot of the mountains.\nEvery day the old man tended his fields.", texts[0]);
        Assert.StartsWith("One day the ground shook", texts[1]);
        Assert.StartsWith("Monsters poured into the land.\n", texts[2]);
        Assert.Equal("Tutorial1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SkipLoadsTutorial1()
    {
        Play.Start("Story");
        Host.Run(1);
        Play.Tap("ButtonSkip");
        Host.Run(1);
        Assert.Equal("Tutorial1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheChosenLanguageIsSavedAndReadBack()
    {
        Play.Start("Story");
        Host.Step();
        LanguageManager.Instance.language = LanguageManager.Language.vietnamese;
        Assert.StartsWith("Ngôi làng nhỏ", Scenes.Text("TextIntro"));
        // Scenes.Start alone keeps the GAME_DATA_PATH set by Play.Start, so the saved language is
        // read back rather than the default.
        Scenes.Start("Story");
        Host.Step();
        Assert.StartsWith("Ngôi làng nhỏ", Scenes.Text("TextIntro"));
    }
}
