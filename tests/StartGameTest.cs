/*
 * Drives the title scene through the test host and checks texts, active objects, playing clips and
 * the static volume fields. Each test starts a scene over a fresh data folder with Play.Start,
 * then advances frames with Host.Step or seconds with Host.Run. Title is the shared setup for
 * tests that only need the buttons shown. The first test instead starts Scenes.First and waits for
 * the handover to StartGame. It resets the static StartGameManager.turnOff itself, since a static
 * keeps its value across tests in one process.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartGameTest
{
    static bool Playing(string sound)
    {
        // Matches by clip name across every AudioSource in the loaded scenes, so it tells that a
        // sound plays but not which object plays it.
        return Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name == sound);
    }

    // Starts the title screen and waits until its buttons show.
    static void Title()
    {
        Play.Start("StartGame");
        // Three seconds lets the title finish its start-up, so ButtonPlay and the other buttons
        // can be found.
        Host.Run(3);
    }

    [Fact]
    public void FirstVisitRunsTheFakeBarThenShowsTheButtonsAndTheIntroSecondVisitDoesNot()
    {
        // The reload later in this test expects no notice, so whatever the first visit leaves in
        // this static flag carries over within the run.
        StartGameManager.turnOff = false; // a new run of the program
        Play.Start(Scenes.First);
        while (SceneManager.GetActiveScene().name != "StartGame") Host.Step();
        Host.Run(0.5f);
        // Half a second in, the notice still reads "Loading... " and ButtonPlay is not found,
        // since GameObject.Find only returns active objects.
        Assert.StartsWith("Loading... ", Scenes.Text("TextNotice"));
        Assert.Null(GameObject.Find("ButtonPlay"));
        Host.Run(2);
        Assert.Null(Scenes.Text("TextNotice"));
        Assert.NotNull(GameObject.Find("ButtonPlay"));
        Assert.Equal(Resources.Load<TextManager>("DataText/English").textIntro, Scenes.Text("TextIntro"));

        // Reloading the scene within the same run stands for the second visit; two steps let its
        // start code run before the checks.
        SceneManager.LoadScene("StartGame");
        Host.Step();
        Host.Step();
        Assert.Null(Scenes.Text("TextNotice"));
        Assert.NotNull(GameObject.Find("ButtonPlay"));
    }

    [Fact]
    public void PlayShowsLoadingClosesTheDoorAndLoadsMenu()
    {
        Title();
        Play.Tap("ButtonPlay");
        Assert.Equal("Loading...", Scenes.Text("TextLoading"));
        int sword = -1, door = -1;
        // Runs at most 300 frames and stops as soon as the scene changes. The frame at which each
        // clip is first heard is recorded, so the two can be ordered.
        for (int frame = 0; frame < 300 && SceneManager.GetActiveScene().name == "StartGame"; frame++)
        {
            Host.Step();
            if (sword < 0 && Playing("Loading")) sword = frame;
            if (door < 0 && Playing("LoadingCloseDoor")) door = frame;
        }
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Both clips must have been heard, the Loading clip strictly before LoadingCloseDoor.
        Assert.True(sword >= 0 && door > sword);
    }

    [Fact]
    public void LanguageAndInfoButtonsOpenTheirBoards()
    {
        Title();
        Play.Tap("ButtonLanguage");
        Assert.NotNull(GameObject.Find("BoardLanguage"));
        Play.Tap("ButtonInfo");
        Host.Step();
        Assert.Equal("Ver." + Application.version, Scenes.Text("TextVersion"));
    }

    [Fact]
    public void MusicAndSoundButtonsSwitchTheVolumeAndTheMuteIcon()
    {
        Title();
        // Each pair is a button and the mute icon it shows; the same two taps are checked for
        // music, then for sound.
        foreach ((string button, string mute) in new[] { ("ButtonMusic", "MuteMusic"), ("ButtonSound", "MuteSound") })
        {
            Assert.Null(GameObject.Find(mute));
            Play.Tap(button);
            // The first tap drops the matching static volume to 0 and shows the icon; the second
            // brings it back to 1 and hides it.
            Assert.Equal(0, button == "ButtonMusic" ? AudioManager.volumeAudio : AudioManager.volumeSoundFx);
            Assert.NotNull(GameObject.Find(mute));
            Play.Tap(button);
            Assert.Equal(1, button == "ButtonMusic" ? AudioManager.volumeAudio : AudioManager.volumeSoundFx);
            Assert.Null(GameObject.Find(mute));
        }
    }

    [Fact]
    public void ATapOnAButtonClicks()
    {
        Title();
        Assert.False(Playing("Click"));
        Play.Tap("ButtonInfo");
        Assert.True(Playing("Click"));
    }

    [Fact]
    public void SavedScreenHeightIsReadFromItsOwnKey()
    {
        Play.Start(Scenes.First);
        // Play.Start has just set GAME_DATA_PATH, and the variable stays set, so the next
        // Scenes.Start reads these saved sizes from the same folder.
        PlayerPrefs.SetInt("ScreenWidth", 1920);
        PlayerPrefs.SetInt("ScreenHeight", 1080);
        Scenes.Start(Scenes.First); // the next run, with the same saved values
        Assert.Equal(1080, Screen.height);
    }
}
