namespace Quadavel.Packages.Vibe.Player.Audio;

/// <summary>Source frames consumed per output frame for the audio mix pull. Unknown
/// rates on either side fall back to 1:1 so nothing stalls or rate-shifts by accident.</summary>
internal static class ResampleRatio
{
    /// <summary>
    /// 44100 into 48000 gives 0.91875. A zero or negative rate on either side yields 1.0.
    /// </summary>
    public static double Between(int sourceRate, int outputRate)
        => sourceRate > 0 && outputRate > 0 ? (double)sourceRate / outputRate : 1.0;
}
