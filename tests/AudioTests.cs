using System.Runtime.InteropServices;
using Quadavel.Packages.Vibe.Player.Audio;
using Quadavel.Packages.Vibe.Player.Services;
using Xunit;

namespace Quadavel.Packages.Vibe.Player.Tests;

public class AudioTests
{
    /// <summary>data/tone.mp3: 0.5 s (22050 frames) of a 440 Hz stereo tone at 44.1 kHz, encoded by lame.</summary>
    private static readonly byte[] Tone = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "tone.mp3"));

    [Fact]
    public void Mp3_decodes_whole_to_its_frame_count_and_rate()
    {
        var pcm = AudioDecoder.DecodeAllF32(Tone, ".mp3", out var channels, out var rate);
        Assert.Equal((2, 44100, 22050 * 2), (channels, rate, pcm.Length));
    }

    [Fact]
    public void Mp3_streams_its_frames_then_silence()
    {
        using var stream = new DrMp3StreamProvider(Tone, 44100);
        var buffer = new float[30000 * 2];
        stream.FillStereoF32(buffer);
        Assert.Contains(buffer[(22000 * 2)..(22050 * 2)], s => s != 0);
        Assert.All(buffer[(22050 * 2)..], s => Assert.Equal(0f, s));
    }

    [Fact]
    public void Transport_pause_stops_clock_and_sound_and_seek_moves_both()
    {
        using var audio = NullDeviceAudio();
        var provider = new CountingProvider();
        audio.SetProvider(provider);
        var clock = new Services.TimeProvider();
        var transport = new PlayerTransportController(clock, clock, clock, clock, audio);
        audio.Play();
        Thread.Sleep(300);

        transport.Pause();
        Thread.Sleep(100); // lets the mix already under way finish
        clock.SignalFrame();
        var paused = clock.Elapsed;
        var pulled = provider.Frames;
        Thread.Sleep(200);
        clock.SignalFrame();
        Assert.InRange(paused.TotalSeconds, 0.1, 1.0);
        Assert.Equal((paused, paused, pulled), (clock.Elapsed, audio.CurrentPosition, provider.Frames));

        transport.Seek(TimeSpan.FromSeconds(5));
        clock.SignalFrame();
        var target = (paused + TimeSpan.FromSeconds(5)).TotalSeconds;
        Assert.InRange(clock.Elapsed.TotalSeconds, target - 0.001, target + 0.001);
        Assert.InRange(audio.CurrentPosition.TotalSeconds, target - 0.001, target + 0.001);

        transport.Play();
        Thread.Sleep(300);
        clock.SignalFrame();
        Assert.InRange(clock.Elapsed.TotalSeconds, target + 0.1, target + 1.0);
    }

    [DllImport("libc", EntryPoint = "setenv")]
    private static extern int SetNativeEnvironment(string name, string value, int overwrite);

    /// <summary>
    /// Every OpenAL device of the tests is on the null driver, which mixes in real time without a
    /// sound card. OpenAL reads the driver once, from the native environment, which
    /// Environment.SetEnvironmentVariable does not reach, so it is set before any test runs.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void UseTheNullDriver() => SetNativeEnvironment("ALSOFT_DRIVERS", "null", 1);

    private static OpenAlAudioService NullDeviceAudio() => new(new EventAggregatorService(new ConsoleLogService()));

    /// <summary>Writes silence and counts the frames the mixer pulled.</summary>
    private sealed class CountingProvider : IAudioProvider
    {
        private long _frames;
        public long Frames => Interlocked.Read(ref _frames);

        public void FillStereoF32(Span<float> buffer)
        {
            buffer.Clear();
            Interlocked.Add(ref _frames, buffer.Length / 2);
        }

        public void Dispose() { }
    }
}
