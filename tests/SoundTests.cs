/*
 * Checks SoundManager's dispatch of named sounds, its music switching, the nitro fade and the coin
 * pitch, after a Play.Start. Results are read from the AudioSource play counts, the volume and
 * pitch values, and the mixer's current snapshot. Total sums the play counts of every source under
 * the manager, so a call that starts an extra source, or none at all, is caught alongside the
 * named source's own count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// Sound and music through SoundManager.
public class SoundTests
{
    static SoundManager Sound { get { return SoundManager.Instance; } }

    [Fact]
    public void NamedSoundsPlayTheirSourceMusicSwitchesAndNitroFades()
    {
        Play.Start();
        // Each name maps to the source it must start. Swap and Jump share swapSound.
        Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource> {
            { "GetCoin", Sound.coinSound }, { "Hit", Sound.hitSound }, { "Swap", Sound.swapSound }, { "Jump", Sound.swapSound },
            { "FallRamp", Sound.fallSound }, { "HitThrowObj", Sound.throwSound }, { "GetItem", Sound.powerUpSound },
            { "HitDead", Sound.deadSound }, { "GetBill", Sound.billSound }, { "BuyClic", Sound.buySound }, { "Go", Sound.goSound },
            { "InicioDerrape", Sound.initSkidSound }, { "InicioDerrapeBang", Sound.initSkidBangSound },
            { "UseItem", Sound.itemConsumibleSound }, { "BoxOpen", Sound.boxOpenSound }, { "BoxReward", Sound.boxRewardSound },
            { "ObstacleCrash", Sound.obstacleCrashSound }, { "CoinsCrash", Sound.coinsCrashSound }, { "GetCoinBag", Sound.coinsGetSound },
            { "Thunder", Sound.thunderSound }, { "FleeFromPlayer", Sound.fleeFromPlayer },
            { "ExplossiveBarrelHitGround", Sound.bombHitGround }, { "Explosion", Sound.explosion } };
        AudioSource[] all = Sound.GetComponentsInChildren<AudioSource>();
        foreach (KeyValuePair<string, AudioSource> named in sources)
        {
            int before = Total(all);
            int count = named.Value.PlayCount;
            Sound.PlayingSound(named.Key);
            // The named source rises by one and the overall total by one, so nothing else played.
            // The key doubles as the failure message.
            Assert.True(named.Value.PlayCount == count + 1 && Total(all) == before + 1, named.Key);
        }
        int played = Total(all);
        Sound.PlayingSound("Nothing");
        // Names match exactly: "swap" in lower case plays nothing, the same as an unknown name.
        Sound.PlayingSound("swap");
        Assert.Equal(played, Total(all));

        // Music: the boss snapshot restarts the boss music; "BOSS" matches neither spelling.
        Sound.ChangeMusic("BossMusic");
        Assert.Same(Sound.bossGameplay, AudioMixerSnapshot.Current);
        Engine.RunSeconds(1f);
        // Switching to the boss again after a second of playback rewinds the boss music to 0 and
        // starts it a second time.
        Sound.ChangeMusic("Boss");
        Assert.Equal(0f, Sound.bossMusic.time);
        Assert.Equal(2, Sound.bossMusic.PlayCount);
        Sound.ChangeMusic("MainMusic", 0.5f);
        Assert.Same(Sound.mainGameplay, AudioMixerSnapshot.Current);
        Sound.ChangeMusic("BOSS");
        Assert.Same(Sound.mainGameplay, AudioMixerSnapshot.Current);

        // Nitro: the start and the loop play at full volume; StopNitro fades it out, then stops it.
        float volume = Sound.nitroSound.volume;
        Sound.PlayNitro();
        Assert.True(Sound.nitroStartSound.isPlaying && Sound.nitroSound.isPlaying);
        Sound.StartCoroutine("StopNitro");
        // After 50 frames the loop is still playing but quieter, and 60 frames later the fade has
        // stopped it.
        Engine.Run(50);
        Assert.True(Sound.nitroSound.isPlaying && Sound.nitroSound.volume < volume);
        Engine.Run(60);
        Assert.False(Sound.nitroSound.isPlaying);
        Sound.PlayNitro();
        // A new nitro restores the full volume that the fade had lowered.
        Assert.Equal(volume, Sound.nitroSound.volume);

        // Nitro again within the fade: the fade ends, and the new nitro keeps its full volume.
        Sound.StartCoroutine("StopNitro");
        Engine.Run(50);
        // This nitro starts 50 frames into a fade, and 10 frames later it is still at full volume,
        // so the old fade no longer lowers it.
        Sound.PlayNitro();
        Engine.Run(10);
        Assert.Equal(volume, Sound.nitroSound.volume);
    }

    // The coin pitch: climbs by deltaPitchC up to maxPitchC; an unpitched coin resets it, and so
    // does another sound more than 3 s after the last coin (but not within 3 s).
    [Fact]
    public void CoinPitchClimbsToItsCapAndResets()
    {
        Play.Start();
        AudioSource pitched = Sound.coinPitchSound;
        Assert.Equal(Sound.iniPitchC, pitched.pitch);
        Sound.PlayingSound("GetCoin", true);
        // Each flagged coin raises the pitch by deltaPitchC. The comparison uses 4 decimal places
        // to absorb float error.
        Assert.Equal(Sound.iniPitchC + Sound.deltaPitchC, pitched.pitch, 4);
        // Twenty more steps carry the pitch past maxPitchC, where it is held exactly at the cap.
        for (int i = 0; i < 20; i++)
            Sound.PlayingSound("GetCoin", true);
        Assert.Equal(Sound.maxPitchC, pitched.pitch);

        // A coin without the flag sets the pitch back to iniPitchC.
        Sound.PlayingSound("GetCoin");
        Assert.Equal(Sound.iniPitchC, pitched.pitch);

        Sound.PlayingSound("GetCoin", true);
        // A different sound 2.9 s after a coin leaves the pitch alone. With 0.2 s more, the gap is
        // 3.1 s and the next sound resets it.
        Engine.RunSeconds(2.9f);
        Sound.PlayingSound("Hit");
        Assert.Equal(Sound.iniPitchC + Sound.deltaPitchC, pitched.pitch, 4);
        Engine.RunSeconds(0.2f);
        Sound.PlayingSound("Hit");
        Assert.Equal(Sound.iniPitchC, pitched.pitch);
    }

    static int Total(AudioSource[] sources)
    {
        int total = 0;
        foreach (AudioSource source in sources)
            total += source.PlayCount;
        return total;
    }
}
