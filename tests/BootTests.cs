/*
 * Boots with no save, then checks that the audio manager exists with every child AudioSource clip
 * loaded, that scene build index 1 is active and that GameMaster.GM is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void LoadingScreenMakesTheAudioManagerPreloadsClipsAndLoadsTheGameScene()
    {
        Boot();

        Assert.NotNull(AudioManager.AM);
        Assert.All(AudioManager.AM.GetComponentsInChildren<AudioSource>(), s => Assert.True(s.clip.loadState == AudioDataLoadState.Loaded));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameMaster.GM);
    }
}
