/*
 * Plays sounds through the SoundEngine classes and checks which AudioSources are playing, by
 * object name or by child order. Playing turns an object's sources into a string such as "010", so
 * one assert covers the state of a loop's prelude, body and ending. Short waits measured in
 * seconds let clips end, pooled copies return and fades progress. Objects created by Looped and
 * the pool helpers are found again by their generated names.
 */
using System.Collections.Generic;
using System.Linq;
using SoundEngine;
using Stubs;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	static AudioSource Source(string objectName)
	{
		return GameObject.Find(objectName).GetComponent<AudioSource>();
	}

	static AudioSource Track(int index)
	{
		// Tracks are the children of the music object, in playlist order.
		return Music.GetTransform().GetChild(index).GetComponent<AudioSource>();
	}

	static Sound3DLoopedComponent Looped()
	{
		Sound3DLoopedComponent looped = new GameObject("Looped").AddComponent<Sound3DLoopedComponent>();
		looped.File = "Sound/wave/gameplay/coin";
		looped.Radius = 50f;
		return looped;
	}

	// Each of the object's sources, 1 if playing.
	static string Playing(Component c)
	{
		// Sources are listed in GetComponentsInChildren order: "10" means only the first plays.
		return string.Concat(c.GetComponentsInChildren<AudioSource>().Select(s => s.isPlaying ? '1' : '0'));
	}

	[Fact]
	public void GoodLinkAndButtonClickPlayTheirClipsToTheEnd()
	{
		StartRound();
		GameplayVisual.VisState[,] states = Gameplay.Instance.Visual.VisStates;
		// Cells (1,2) and (2,2) of the fresh round hold the same kind, so touching them makes a
		// good link.
		Assert.Equal(states[1, 2].resultState, states[2, 2].resultState);
		Engine.Touch(GameObject.Find("TouchObj_01_02"));
		Engine.Touch(GameObject.Find("TouchObj_02_02"));
		Engine.Touch(GameObject.Find("ButtonPause"));
		AudioSource goodShot = Source("Audio2DObject - 'GoodShot'"), button = Source("Audio2DObject - 'UI_ButtonShort'");
		Assert.True(goodShot.isPlaying && button.isPlaying);
		// Both clips are shorter than 0.3 s.
		Wait(0.3f);
		Assert.False(goodShot.isPlaying || button.isPlaying);
	}

	[Fact]
	public void Sound3DPlaysFromItsPoolAndTakesTheTrackBack()
	{
		Transform mover = new GameObject("Mover").transform;
		Sound3D.PlayStaticSound(Waves3D.coin, new Vector3(1f, 2f, 3f));
		Sound3D.PlayMovableSound(Waves3D.coin, mover);
		// Pool copies are numbered in order of creation.
		GameObject first = GameObject.Find("TmpAudioObject - 'coin' Copy 1"), second = GameObject.Find("TmpAudioObject - 'coin' Copy 2");
		Assert.Equal(new Vector3(1f, 2f, 3f), first.transform.position);
		Assert.Same(mover, second.transform.parent);
		Assert.True(first.GetComponent<AudioSource>().isPlaying && second.GetComponent<AudioSource>().isPlaying);
		Wait(0.3f);
		// A finished copy is deactivated and moved back under Sound3D's parent.
		Assert.False(first.activeSelf || second.activeSelf);
		Assert.Same(Sound3D.GetParent(), second.transform.parent);
		// A copy destroyed with the object it played on is made again.
		Sound3D.PlayMovableSound(Waves3D.coin, mover);
		Object.Destroy(mover.gameObject);
		Wait(0.1f);
		for (int i = 0; i < 3; i++)
			Sound3D.PlayStaticSound(Waves3D.coin, Vector3.zero);
		// Three plays at once need three copies; with one destroyed along with mover, the pool
		// makes Copy 3.
		Assert.True(GameObject.Find("TmpAudioObject - 'coin' Copy 3").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void MusicPlaysThePlaylistAndNextMovesOn()
	{
		// An id with no shipped clip adds no track.
		List<string> playlist = new List<string> { "theme.wav", "missing.wav", "Theme.wav" };
		Music.LoadPlaylist(playlist, false);
		// The two names that differ only in case both load, and only the missing id is dropped.
		Assert.Equal(2, Music.TrackCount);
		// The track name is shown without its extension.
		Assert.Equal("theme", Music.CurrentTrackName);
		Music.Volume = 0.5f;
		Assert.Equal(0.5f, Track(0).volume);
		Assert.Equal("10", Playing(Music.GetTransform()));
		Music.Next();
		Assert.Equal("01", Playing(Music.GetTransform()));
		// At the track's end the next one starts by itself.
		Wait(0.6f);
		// With two tracks, the end of the second starts the first again.
		Assert.Equal("10", Playing(Music.GetTransform()));
		// Loaded again shuffled while it plays, one track plays at a time.
		for (int i = 0; i < 4; i++)
		{
			Music.LoadPlaylist(playlist, true);
			// Reloading while a track plays never leaves two tracks sounding.
			Assert.Single(Playing(Music.GetTransform()), c => c == '1');
		}
	}

	[Fact]
	public void LoopSoundRunsPreludeBodyAndEnding()
	{
		SE_LoopSoundComponent loop = new GameObject("Alarm").AddComponent<SE_LoopSoundComponent>();
		loop.SoundTrack = SE_LoopSoundComponent.SE_LoopedWaveEnum.alarm;
		loop.TurnOn = true;
		Wait(0.1f);
		Assert.Equal("100", Playing(loop));
		Wait(1f);
		// After 1.1 s the prelude has ended and the body plays.
		Assert.Equal("010", Playing(loop));
		loop.TurnOn = false;
		Wait(0.1f);
		Assert.Equal("001", Playing(loop));
		Wait(0.3f);
		Assert.Equal("000", Playing(loop));
		// Switched off during the prelude, it plays the ending and can be switched on again.
		loop.TurnOn = true;
		Wait(0.1f);
		loop.TurnOn = false;
		// SwitchOff during the prelude goes straight to the ending.
		loop.SwitchOff();
		Wait(0.1f);
		Assert.Equal("001", Playing(loop));
		Wait(0.3f);
		loop.TurnOn = true;
		Wait(0.1f);
		Assert.Equal("100", Playing(loop));
	}

	[Fact]
	public void LoopedComponentKeepsPlaying()
	{
		Sound3DLoopedComponent looped = Looped();
		Wait(1f);
		Assert.Equal("1", Playing(looped));
	}

	[Fact]
	public void FaderFadesTheListenerOutAndResetBringsItBack()
	{
		SoundFader.Fade(1f);
		Wait(0.5f);
		// The fade is linear over 1 s, so halfway through the volume is about 0.5.
		Assert.InRange(AudioListener.volume, 0.4f, 0.6f);
		Wait(0.6f);
		Assert.Equal(0f, AudioListener.volume);
		SoundFader.ResetNormalVolume();
		Assert.Equal(1f, AudioListener.volume);
		// A second fade during a fade still restores the volume from before the first.
		SoundFader.Fade(1f);
		Wait(0.5f);
		SoundFader.Fade(1f);
		// The second fade does not replace the volume that Reset restores.
		SoundFader.ResetNormalVolume();
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void GamePauseHoldsTheListenersAndResumePlaysThemOn()
	{
		Sound3DLoopedComponent looped = Looped();
		Sound3D.PlayStaticSound(Waves3D.coin, Vector3.zero);
		GameObject track = GameObject.Find("TmpAudioObject - 'coin' Copy 1");
		Wait(0.1f);
		VolumeController.OnGamePause();
		Wait(0.5f);
		Assert.Equal("00", Playing(looped) + Playing(track.transform));
		// Paused sounds are stopped but their copies stay active, so the pool does not take them
		// back before the resume.
		Assert.True(track.activeSelf);
		VolumeController.OnGameResume();
		Assert.Equal("11", Playing(looped) + Playing(track.transform));
	}
}
