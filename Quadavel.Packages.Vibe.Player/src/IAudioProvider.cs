namespace Quadavel.Packages.Vibe.Player;

/// <summary>A source of interleaved stereo float samples that the audio service pulls from.</summary>
public interface IAudioProvider : IDisposable
{
    /// <summary>Fills the whole buffer with interleaved stereo samples (silence past the end).</summary>
    void FillStereoF32(Span<float> buffer);
}
