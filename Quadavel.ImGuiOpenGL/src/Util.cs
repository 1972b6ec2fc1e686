/*
 * Logs the last OpenGL error with a caller label; calls to it are removed unless DEBUG is defined.
 */
using System.Diagnostics;
using Silk.NET.OpenGL;

namespace Quadavel.ImGuiOpenGL
{
    internal static class Util
    {
        [Conditional("DEBUG")]
        public static void CheckGlError(this GL gl, string title)
        {
            // GetError reports one stored error per call, so any others stay queued for later
            // checks.
            var err = gl.GetError();
            if (err != GLEnum.NoError)
            {
                Debug.Print($"{title}: {err}");
            }
        }
    }
}
