/*
 * Checks an AudioManager built by the host: after one frame the start clip loops on the music
 * source, a same-named clip leaves the music alone while another replaces it unlooped, effects
 * play, an effect object spawns at a given point and goes after its clip, and stopping clears the
 * music.
 */
using UnityEngine;
using Xunit;

public class AudioTests : HostTest
{
    [Fact]
    public void AudioManagerPlaysMusicAndEffects()
    {
        AudioManager audio = Audio();
        AudioClip start = new AudioClip { name = "start" };
        audio.startMusicClip = start;
        Engine.Step();
        Assert.Same(start, audio.bgmSource.clip);
        Assert.True(audio.bgmSource.loop && audio.bgmSource.isPlaying);

        audio.PlayAudioIfNoPlaying(new AudioClip { name = "start" }, false);
        Assert.Same(start, audio.bgmSource.clip);
        AudioClip boss = new AudioClip { name = "boss" };
        audio.PlayAudioIfNoPlaying(boss, false);
        Assert.Same(boss, audio.bgmSource.clip);
        Assert.False(audio.bgmSource.loop);

        audio.PlayAudioShot(new AudioClip { name = "shot" });
        Assert.True(audio.sfxSource.isPlaying);
        audio.PlaySoundFXClip(new AudioClip { name = "boom", length = 0.5f }, new Vector3(1, 2, 3));
        GameObject effect = Engine.Find("SFX(Clone)");
        Assert.Equal(new Vector3(1, 2, 3), effect.transform.position);
        // The half-second clip's object must survive 25 frames but be gone after 35.
        Engine.Steps(25);
        Assert.False(effect == null);
        Engine.Steps(10);
        Assert.True(effect == null);

        audio.StopAudio();
        Assert.Null(audio.bgmSource.clip);
        Assert.False(audio.bgmSource.isPlaying || audio.bgmSource.loop);
    }
}
