/*
 * Renders a whole song as a timed sequence of full-screen shader scenes, post effects and
 * signed-distance-field text, one frame per trigger. Each frame, Render clamps the playback time,
 * derives beat, kick and energy from RmSong, and lets Direct pick a section method; that method
 * draws scenes and text into an off-screen scene texture and fills the shared PostFx settings as
 * it goes. The scene texture then passes through a ping-pong feedback pass and a final post shader
 * into whatever target is bound after UnbindFramebuffer, and only then does an optional overlay
 * draw, untouched by any post effect. Text is gathered in the shared _batch and flushed by
 * DrawBatch, so each batch must be drawn before geometry for the next style is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Services;
using Pure.DI;

namespace Vibe.Scripts
{
    /// <summary>
    /// Raster Magic — a whole-song visual demoscene treatment with karaoke lyrics.
    /// </summary>
    public sealed class RasterMagicDemo : TriggerableOperator
    {
        /// <summary>
        /// Render context of the frame being drawn, assigned at the top of Render; every helper
        /// draws through it, so they are only valid inside a Render call.
        /// </summary>
        private IRenderContext _ctx;

        /// <summary>
        /// Ids of shaders whose UseShader callback has fired; Render lists every id of AllShaders
        /// not in this set under the "shadersNotCompiled" diagnostic.
        /// </summary>
        private readonly
            System.Collections.Generic.HashSet<string> _compiled
                = new System.Collections.Generic.HashSet<string>();

        /// <summary>
        /// Names of dynamic text meshes already uploaded; DrawBatch uploads a name the first time
        /// it appears and only updates its data afterwards.
        /// </summary>
        private readonly
            System.Collections.Generic.HashSet<string> _knownMeshes
                = new System.Collections.Generic.HashSet<string>();

        /// <summary>
        /// The three fonts start null and are retried in EnsureResources on every frame until their
        /// assets load; each text method returns early while the font it needs is still null.
        /// </summary>
        private RmFont _mono;
        private RmFont _impact;
        private RmFont _black;
        /// <summary>
        /// Null once all three fonts are loaded, otherwise a message naming the missing font keys,
        /// published as a diagnostic.
        /// </summary>
        private string _fontError;
        /// <summary>
        /// Shared glyph and rectangle accumulator: callers add geometry, then DrawBatch or
        /// DrawRects turns it into one draw with one style and empties it.
        /// </summary>
        private readonly RmTextBatch _batch = new();

        /// <summary>
        /// Frame size in pixels for the current frame, never below 16 in either direction.
        /// </summary>
        private int _w;
        private int _h;
        /// <summary>
        /// Size the render targets were last created at; both start at zero, so the first frame
        /// always creates them.
        /// </summary>
        private int _rtW;
        private int _rtH;
        /// <summary>
        /// Selects which of the two feedback textures is read and which is written; flipped once
        /// per frame after the post pass.
        /// </summary>
        private bool _ping;
        /// <summary>
        /// Per-frame count of text draws; also the suffix of the next dynamic mesh name, so mesh
        /// names repeat from rm2_dyn_0 each frame.
        /// </summary>
        private int _dyn;

        /// <summary>
        /// Song time in seconds, clamped in Render; every cue, ramp and pulse is measured against
        /// it.
        /// </summary>
        private float _t;
        /// <summary>
        /// Fractional beat position from RmSong.Beat; the integer part counts beats, the fraction
        /// is the phase within the current beat.
        /// </summary>
        private float _beat;
        /// <summary>
        /// Per-beat envelope: 1 on each beat, decaying as exp(-5 × phase), about 0.08 halfway
        /// through the beat and 0 before the first beat.
        /// </summary>
        private float _kick;
        private float _energy;

        /// <summary>
        /// Two triangles covering clip space, six vertices of four floats each: position x, y
        /// followed by texture u, v.
        /// </summary>
        private static readonly float[] Quad =
        {
            -1, -1, 0, 0, 1, -1, 1, 0, 1, 1, 1, 1,
            -1, -1, 0, 0, 1, 1, 1, 1, -1, 1, 0, 1,
        };

        /// <summary>
        /// Post and feedback settings for the current frame, reset in Render and then overwritten
        /// by the section methods.
        /// </summary>
        private PostFx _post;
        /// <summary>
        /// Drawing deferred until after the post pass, so it lands on the output without CRT,
        /// glitch or feedback; Render runs it once and clears it.
        /// </summary>
        private Action _overlay;

        /// <summary>
        /// Same colour as C64(14), the palette entry the intro and tail boot screens use for text
        /// and cursor.
        /// </summary>
        private static readonly Vector4 BootInk = new(0.486f, 0.443f, 0.855f, 1);
        private static readonly Vector4 White = new(1, 1, 1, 1);
        private static readonly Vector4 Black = new(0, 0, 0, 1);

        public RasterMagicDemo() : base("Render", "Trigger")
        {
        }

        /// <summary>
        /// Supplies the elapsed playback time that drives the whole show.
        /// </summary>
        [Dependency]
        public required ITimeProvider Time { get; init; }

        /// <summary>
        /// Font assets are looked up through this by key.
        /// </summary>
        [Dependency]
        public required IVibeAssetLookup Assets { get; init; }

        /// <summary>
        /// Uniforms for the two final passes: Feedback, Zoom, Rot and Hue feed the feedback shader,
        /// the rest feed the post shader; a zero field leaves its effect off, since the shaders
        /// gate pixelation on Pix above 1, kaleidoscope on Kaleido above 0.5, and feedback on
        /// Feedback above 0.001.
        /// </summary>
        private struct PostFx
        {
            public float Crt, Bend, Chroma, Pix, Flash, Fade, Glitch;
            public float Invert, Kaleido, Light, Off, Feedback, Zoom, Rot, Hue;
            public Vector2 Shake;
        }

        #region Shader table (ids are derived from the source so edits never hit stale GPU caches)

        /// <summary>
        /// Appends a 32-bit FNV-1a hash of both shader sources to the id, so any edit to the source
        /// yields a new id and a fresh compile, e.g. "rm_post" becomes "rm_post_" plus eight hex
        /// digits.
        /// </summary>
        internal static string ShaderId(string id, string vs, string fs)
        {
            // unchecked lets the 32-bit multiply wrap around even if the project enables overflow
            // checking.
            unchecked
            {
                uint h = 2166136261;
                // The "rm2" prefix salts the hash, so changing it renames every shader at once.
                foreach (char c in "rm2" + vs + fs)
                {
                    h = (h ^ c) * 16777619;
                }

                return $"{id}_{h:x8}";
            }
        }

        /// <summary>
        /// Built once when the type is initialized; EnsureResources registers every entry on each
        /// frame and ShaderIds maps the plain names to these hashed ids.
        /// </summary>
        private static readonly (string id, string vs, string fs)[] AllShaders = BuildShaderList();

        /// <summary>
        /// Produces the text shader, the feedback pass, the post pass, then one wrapped shader per
        /// scene body in RmShaders.Scenes, each stored under its hashed id.
        /// </summary>
        private static (string id, string vs, string fs)[] BuildShaderList()
        {
            var list = new List<(string, string, string)>();

            // Hashes the sources before storing, so the list always holds final ids.
            void Add(string id, string vs, string fs) => list.Add((ShaderId(id, vs, fs), vs, fs));

            // SDF text shader: the glyph edge sits at distance value EDGE; u_mode 0 draws fill
            // plus outline ring plus glow, 1 draws only the ring in the fill colour, 2 skips the
            // texture and outputs the flat gradient colour (used for rectangles). Colours are
            // summed premultiplied and divided back by alpha. The vertical gradient mixes u_color2
            // at the bottom of u_grad to u_color at its top, in gl_FragCoord pixels.
            Add("rm_text", @"in vec2 a_position;
in vec2 a_texCoord;
out vec2 v_uv;
void main() { v_uv = a_texCoord; gl_Position = vec4(a_position, 0.0, 1.0); }", @"precision highp float;
in vec2 v_uv;
out vec4 fragColor;
uniform sampler2D u_tex;
uniform vec4 u_channel;
uniform vec4 u_color;
uniform vec4 u_color2;
uniform vec2 u_grad;
uniform vec4 u_outline;
uniform float u_outlineW;
uniform float u_soft;
uniform float u_glow;
uniform vec4 u_glowColor;
uniform float u_mode;
const float EDGE = 180.0 / 255.0;
const float PX = 36.0 / 255.0;
void main() {
    float gy = clamp((gl_FragCoord.y - u_grad.x) / max(u_grad.y - u_grad.x, 1.0), 0.0, 1.0);
    vec4 fc = mix(u_color2, u_color, gy);
    if (u_mode > 1.5) { fragColor = fc; return; }
    float d = dot(texture(u_tex, v_uv), u_channel);
    float w = max(fwidth(d) * 0.7, 0.004) + u_soft;
    float fill = smoothstep(EDGE - w, EDGE + w, d);
    float ow = u_outlineW * PX;
    float outer = smoothstep(EDGE - ow - w, EDGE - ow + w, d);
    vec4 oc = u_outline;
    if (u_mode > 0.5) { oc = fc; fill = 0.0; }
    float ring = max(outer - fill, 0.0);
    float g = u_glow * smoothstep(EDGE - 0.68, EDGE, d) * (1.0 - outer);
    vec3 prem = fc.rgb * fc.a * fill + oc.rgb * oc.a * ring + u_glowColor.rgb * g;
    float a = clamp(fc.a * fill + oc.a * ring + g * u_glowColor.a, 0.0, 1.0);
    fragColor = vec4(prem / max(a, 1e-4), a);
}");

            // Feedback pass: with feedback off it copies the scene; otherwise it samples the
            // previous frame around the centre, aspect-corrected, rotated by u_rot and scaled by 1
            // - u_zoom, so positive zoom magnifies old frames outward and negative zoom shrinks
            // them inward. The old image is hue-rotated about the grey axis, weakened by
            // u_feedback and 0.97, and combined by per-channel maximum, so trails only brighten.
            Add("rm_feedback", @"in vec2 a_position;
in vec2 a_texCoord;
uniform vec4 u_rect;
out vec2 v_uv;
void main() {
    v_uv = a_texCoord;
    gl_Position = vec4(u_rect.xy + (a_position * 0.5 + 0.5) * u_rect.zw, 0.0, 1.0);
}", @"precision highp float;
in vec2 v_uv;
out vec4 fragColor;
uniform sampler2D u_scene;
uniform sampler2D u_prev;
uniform float u_feedback;
uniform float u_zoom;
uniform float u_rot;
uniform float u_hue;
uniform vec2 u_res;
vec3 hueShift(vec3 c, float h) {
    const vec3 k = vec3(0.57735);
    float ch = cos(h * 6.2831853);
    return c * ch + cross(k, c) * sin(h * 6.2831853) + k * dot(k, c) * (1.0 - ch);
}
void main() {
    vec3 s = texture(u_scene, v_uv).rgb;
    if (u_feedback <= 0.001) { fragColor = vec4(s, 1.0); return; }
    vec2 asp = vec2(u_res.x / u_res.y, 1.0);
    vec2 p = (v_uv - 0.5) * asp;
    float c = cos(u_rot), sn = sin(u_rot);
    p = mat2(c, -sn, sn, c) * p * (1.0 - u_zoom);
    vec3 prev = texture(u_prev, p / asp + 0.5).rgb;
    prev = hueShift(prev, u_hue) * u_feedback;
    fragColor = vec4(max(s, prev * 0.97), 1.0);
}");

            // Final pass, in order: power-off squash (vertical for u_off up to 0.5, then
            // horizontal), barrel distortion, shake, sine bend, kaleidoscope with round(u_kaleido)
            // mirrored pairs, glitch row shifts, pixelation in u_pix pixel cells, radial chromatic
            // split, occasional channel swap, invert, whitening light, scanlines, mask, vignette,
            // grain, flash and fade. Pixels pushed outside by the barrel end black.
            Add("rm_post", @"in vec2 a_position;
in vec2 a_texCoord;
uniform vec4 u_rect;
out vec2 v_uv;
void main() {
    v_uv = a_texCoord;
    gl_Position = vec4(u_rect.xy + (a_position * 0.5 + 0.5) * u_rect.zw, 0.0, 1.0);
}", @"precision highp float;
in vec2 v_uv;
out vec4 fragColor;
uniform sampler2D u_tex;
uniform vec2 u_res;
uniform float u_t;
uniform float u_crt;
uniform float u_bend;
uniform float u_chroma;
uniform float u_pix;
uniform float u_flash;
uniform float u_fade;
uniform float u_glitch;
uniform float u_invert;
uniform float u_kaleido;
uniform float u_light;
uniform float u_off;
uniform vec2 u_shake;
float h21(vec2 p) { p = fract(p * vec2(123.34, 456.21)); p += dot(p, p + 45.32); return fract(p.x * p.y); }
vec3 fetch(vec2 uv) { return texture(u_tex, clamp(uv, vec2(0.0), vec2(1.0))).rgb; }
void main() {
    vec2 uv = v_uv;
    // CRT power-off: squash to a line, then to a dot
    if (u_off > 0.0) {
        float sy = max(1.0 - u_off * 2.0, 0.004);
        float sx = u_off > 0.5 ? max(1.0 - (u_off - 0.5) * 2.0, 0.003) : 1.0;
        uv = (uv - 0.5) / vec2(sx, sy) + 0.5;
        if (any(lessThan(uv, vec2(0.0))) || any(greaterThan(uv, vec2(1.0)))) { fragColor = vec4(0.0, 0.0, 0.0, 1.0); return; }
    }
    // CRT barrel
    vec2 cc = uv - 0.5;
    uv = 0.5 + cc * (1.0 + u_crt * 0.12 * dot(cc, cc) * 4.0) * (1.0 - u_crt * 0.04);
    bool outside = any(lessThan(uv, vec2(0.0))) || any(greaterThan(uv, vec2(1.0)));
    uv += u_shake;
    // bend the frame in time
    uv.x += sin(uv.y * 9.0 + u_t * 5.0) * u_bend + sin(uv.y * 23.0 - u_t * 9.0) * u_bend * 0.35;
    uv.y += sin(uv.x * 6.0 + u_t * 3.0) * u_bend * 0.4;
    // kaleidoscope
    if (u_kaleido > 0.5) {
        vec2 asp = vec2(u_res.x / u_res.y, 1.0);
        vec2 p = (uv - 0.5) * asp;
        float seg = 6.2831853 / (2.0 * floor(u_kaleido + 0.5));
        float a = atan(p.y, p.x) + u_t * 0.3;
        a = mod(a, 2.0 * seg); a = abs(a - seg);
        p = vec2(cos(a), sin(a)) * length(p);
        uv = p / asp + 0.5;
        uv = abs(mod(uv, 2.0) - 1.0);
        uv = 1.0 - abs(1.0 - uv);
    }
    // glitch blocks
    if (u_glitch > 0.0) {
        float row = floor(uv.y * 24.0);
        float tt = floor(u_t * 18.0);
        float r = h21(vec2(row, tt));
        if (r < u_glitch * 0.5) uv.x += (h21(vec2(row, tt + 7.0)) - 0.5) * 0.25 * u_glitch;
    }
    // pixelate
    if (u_pix > 1.0) uv = (floor(uv * u_res / u_pix) + 0.5) * u_pix / u_res;
    vec2 dir = (uv - 0.5) * u_chroma * 0.02;
    vec3 col = vec3(fetch(uv + dir).r, fetch(uv).g, fetch(uv - dir).b);
    if (u_glitch > 0.0 && h21(vec2(floor(uv.y * 60.0), floor(u_t * 24.0))) < u_glitch * 0.08) col = col.gbr;
    col = mix(col, 1.0 - col, u_invert);
    // pure light
    col = mix(col, vec3(1.0) - (1.0 - col) * 0.35, u_light);
    col += u_light * 0.25;
    // CRT scanlines, mask, vignette
    float scan = 0.5 + 0.5 * sin(v_uv.y * u_res.y * 3.14159);
    col *= mix(1.0, 0.72 + 0.28 * scan, u_crt);
    float mask = 0.85 + 0.15 * sin(gl_FragCoord.x * 2.094);
    col *= mix(1.0, mask, u_crt * 0.6);
    vec2 vc = v_uv - 0.5;
    col *= mix(1.0, 1.0 - dot(vc, vc) * 1.6, 0.35 + u_crt * 0.4);
    col += (h21(gl_FragCoord.xy + fract(u_t) * 100.0) - 0.5) * 0.035;
    col = mix(col, vec3(1.0), clamp(u_flash, 0.0, 1.0));
    col *= 1.0 - u_fade;
    if (outside) col = vec3(0.0);
    if (u_off > 0.0) col += vec3(0.6, 0.7, 1.0) * u_off * u_off * 0.8;
    fragColor = vec4(col, 1.0);
}");

            // The prelude gives every scene the same uniforms, palette and helper functions, and
            // u_gain scales its output; the loop index becomes the id "rm_s" plus index that
            // Scene(id) looks up.
            for (int si = 0; si < RmShaders.Scenes.Length; si++)
            {
                // Each scene body defines its own main(); rename it on include and call it ourselves.
                Add(
                    "rm_s" + si, @"in vec2 a_position;
in vec2 a_texCoord;
uniform vec4 u_rect;
out vec2 v_uv;
void main() {
    v_uv = a_texCoord;
    gl_Position = vec4(u_rect.xy + (a_position * 0.5 + 0.5) * u_rect.zw, 0.0, 1.0);
}",
                    @"precision highp float;
in vec2 v_uv;
out vec4 fragColor;
uniform vec2 u_res;
uniform vec4 u_uvr;
uniform float u_t;
uniform float u_lt;
uniform float u_beat;
uniform float u_kick;
uniform float u_energy;
uniform float u_var;
uniform float u_amt;
uniform float u_amt2;
#define PI 3.14159265
#define TAU 6.28318531
const float REF_H = 720.0; // pixel-sized patterns are authored for 720p and scale with the frame
const vec3 C64[16] = vec3[16](
    vec3(0.0), vec3(1.0), vec3(0.408, 0.216, 0.169), vec3(0.439, 0.643, 0.698),
    vec3(0.435, 0.239, 0.525), vec3(0.345, 0.553, 0.263), vec3(0.243, 0.196, 0.635), vec3(0.722, 0.78, 0.435),
    vec3(0.435, 0.31, 0.145), vec3(0.263, 0.224, 0.0), vec3(0.604, 0.404, 0.349), vec3(0.267),
    vec3(0.424), vec3(0.604, 0.824, 0.518), vec3(0.486, 0.443, 0.855), vec3(0.584));
float hash1(float n) { return fract(sin(n) * 43758.5453123); }
float hash2(vec2 p) { p = fract(p * vec2(123.34, 456.21)); p += dot(p, p + 45.32); return fract(p.x * p.y); }
float vnoise(vec2 p) {
    vec2 i = floor(p), f = fract(p); f = f * f * (3.0 - 2.0 * f);
    return mix(mix(hash2(i), hash2(i + vec2(1, 0)), f.x), mix(hash2(i + vec2(0, 1)), hash2(i + vec2(1, 1)), f.x), f.y);
}
mat2 rot(float a) { float c = cos(a), s = sin(a); return mat2(c, -s, s, c); }
vec3 hsv(float h, float s, float v) {
    vec3 k = clamp(abs(mod(h * 6.0 + vec3(0, 4, 2), 6.0) - 3.0) - 1.0, 0.0, 1.0);
    return v * mix(vec3(1.0), k, s);
}
vec3 cosPal(float t, vec3 a, vec3 b, vec3 c, vec3 d) { return a + b * cos(TAU * (c * t + d)); }
vec2 UV() { return u_uvr.xy + v_uv * u_uvr.zw; }
vec2 P() { return (UV() - 0.5) * vec2(u_res.x / u_res.y, 1.0); }
float sdBox(vec3 p, vec3 b) { vec3 q = abs(p) - b; return length(max(q, 0.0)) + min(max(q.x, max(q.y, q.z)), 0.0); }
// C64 style inner screen rectangle (uv space)
bool innerScreen(vec2 uv) { return uv.x > 0.09 && uv.x < 0.91 && uv.y > 0.14 && uv.y < 0.86; }
vec3 loadStripes(vec2 uv) {
    float y = uv.y * REF_H;
    float tf = floor(u_t * 14.0);
    float bh = mix(4.0, 15.0, hash1(tf));
    float b = floor((y + u_t * 1900.0) / bh);
    int ci = int(floor(hash1(b * 7.13 + tf * 3.1) * 7.0));
    int idx[7] = int[7](6, 14, 7, 2, 13, 10, 1);
    return C64[idx[ci]];
}
uniform float u_gain;
#define main sceneMain
" + RmShaders.Scenes[si] + @"
#undef main
void main() { sceneMain(); fragColor.rgb *= u_gain; }"
                );
            }

            // Order matches the Add calls: text, feedback, post, then scenes by index.
            return list.ToArray();
        }

        /// <summary>
        /// Strips everything from the last underscore, i.e. the hash suffix, so keys are the plain
        /// names; underscores inside names such as "rm_text" survive because only the last one is
        /// cut. Two entries with the same plain name would make ToDictionary throw.
        /// </summary>
        private static readonly Dictionary<string, string> ShaderIds = AllShaders
            .ToDictionary(s => s.id.Substring(0, s.id.LastIndexOf('_')), s => s.id);

        #endregion

        #region Timing

        /// <summary>
        /// Lyric cue times, resolved once from RmSong word timings; each literal is used only when
        /// the line or word cannot be found.
        /// </summary>
        private static readonly float CueBars = WordStart("Raster bars", "Raster", 22.8f);
        private static readonly float CueScreen = WordStart("Raster bars", "screen", 24.18f);
        private static readonly float CueCracktro = WordStart("Coolest", "Coolest", 24.64f);
        private static readonly float CueSing = WordStart("Hacking", "sing", 27.86f);
        private static readonly float CueCopper = WordStart("Copper", "Copper", 49.32f);
        private static readonly float CueTracker = WordStart("Tracker", "Tracker", 52.8f);
        private static readonly float CueBreakbeats = WordStart("Breakbeats", "Breakbeats", 54.64f);
        private static readonly float CuePaula = WordStart("Paula", "Paula", 56.46f);
        private static readonly float CueShowing = WordStart("Showing", "Showing", 58.2f);
        private static readonly float CueSoftware = WordStart("Software", "Software", 79.28f);
        private static readonly float CueFour = WordStart("Four kilobytes", "Four", 80.96f);
        private static readonly float CueShading = WordStart("Shading", "Shading", 82.88f);
        private static readonly float CueFlat = WordStart("Flat", "Flat", 84.44f);
        private static readonly float CueWinning = WordStart("Winning", "Winning", 86.68f);
        private static readonly float CueAlgorithms = WordStart("Now algorithms", "Now", 122.28f);
        private static readonly float CueWay = WordStart("Machine", "way", 126.8f);
        private static readonly float CueAssembly = WordStart("No more", "assembly", 128.98f);
        private static readonly float CueCode = WordStart("The code", "The", 132.12f);
        private static readonly float CueSmarter = WordStart("Smarter now", "Smarter", 134.44f);
        private static readonly float CueSmarterNow = WordStart("Smarter now", "now", 135.52f);
        private static readonly float CueWas = WordStart("Was synthesized", "Was", 154.66f);
        private static readonly float CueAnAI = WordStart("An AI", "An", 158.2f);
        private static readonly float CueNowBack = WordStart("Now back", "Now", 161.74f);
        private static readonly float CueBack = WordStart("Back to single", "Back", 164.44f);
        private static readonly float CueBeeps = WordStart("Back to single", "beeps", 166.23f);

        /// <summary>
        /// Finds the first line whose text starts with lineStart (skipping nth such lines) and
        /// returns the start of its first word equal to word; lookups are ordinal and
        /// case-sensitive.
        /// </summary>
        private static float WordStart(string lineStart, string word, float fallback, int nth = 0)
        {
            foreach (var l in RmSong.Lines)
            {
                if (!l.Text.StartsWith(lineStart, StringComparison.Ordinal))
                {
                    continue;
                }

                // Each matching line consumes one count, so nth = 1 selects the second line that
                // starts with lineStart.
                if (nth-- > 0)
                {
                    continue;
                }

                foreach (var x in l.Words)
                {
                    if (string.Equals(x.Text, word, StringComparison.Ordinal))
                    {
                        return x.Start;
                    }
                }

                // Only the chosen line is searched: if it lacks the word, the fallback is returned
                // rather than trying later lines.
                break;
            }

            return fallback;
        }

        #endregion

        #region Dispatcher

        /// <summary>
        /// Draws the frame first, and only when the owner exposes a render context, then lets the
        /// base class trigger successors.
        /// </summary>
        protected override void TriggerSuccessors()
        {
            if (Owner?.RenderContext is { } c)
            {
                Render(c);
            }

            base.TriggerSuccessors();
        }

        /// <summary>
        /// Pass order per frame: scene texture, feedback into the current ping-pong texture, post
        /// from that texture to the output, then the overlay. The try/finally blocks keep every
        /// pushed blend and depth state popped and the scene framebuffer unbound even if drawing
        /// throws.
        /// </summary>
        private void Render(IRenderContext ctx)
        {
            _ctx = ctx;
            _dyn = 0;
            var fr = ctx.FrameResolution;
            // A minimum of 16 pixels keeps divisions by width and height and texture creation
            // valid for degenerate frame sizes.
            _w = Math.Max(16, (int)fr.X);
            _h = Math.Max(16, (int)fr.Y);
            // Must run after _w and _h are set, since it recreates the render targets when they
            // differ from the stored size.
            EnsureResources();

            // Time before zero or past 177.237 s is held at the bound, so the last frame stays on
            // Tail's end state.
            _t = Math.Clamp((float)Time.Elapsed.TotalSeconds, 0, 177.237f);
            _beat = RmSong.Beat(_t);
            // Example: at beat 12.2 the phase is 0.2 and the kick is exp(-1) ≈ 0.37.
            _kick = _beat < 0 ? 0 : MathF.Exp(-Frac(_beat) * 5);
            _energy = RmSong.EnergyAt(_t);
            // Every frame starts from this default; sections change only what they need, and
            // fields they leave alone stay off.
            _post = new PostFx { Crt = 0.3f, Chroma = 0.3f };
            _batch.Width = _w;
            _batch.Height = _h;

            // Depth testing stays off for the whole frame because everything is layered by draw
            // order.
            ctx.PushDepthTest(false);
            try
            {
                // Section drawing happens inside this framebuffer under normal blending, so later
                // draws composite over earlier ones.
                ctx.BindFramebuffer("rm2_fbo_scene", "rm2_scene");
                ctx.SetViewport(_w, _h);
                ctx.Clear(Black);
                ctx.PushBlendMode(BlendMode.Normal);
                try
                {
                    Direct();
                }
                finally
                {
                    ctx.PopBlendMode();
                    ctx.UnbindFramebuffer();
                }

                // The texture written last frame becomes this frame's history; the other one is
                // overwritten.
                string prev = _ping ? "rm2_feedA" : "rm2_feedB";
                string cur = _ping ? "rm2_feedB" : "rm2_feedA";

                ctx.PushBlendMode(BlendMode.Opaque);
                ctx.BindFramebuffer("rm2_fbo_" + cur, cur);
                ctx.SetViewport(_w, _h);
                // Texture unit 0 holds the fresh scene and unit 1 the history, matching the
                // sampler values passed below.
                ctx.BindTextureUnit("rm2_scene", 0);
                ctx.BindTextureUnit(prev, 1);
                // Opaque blending makes this pass replace the target texture instead of blending
                // with stale content.
                Fullscreen("rm_feedback", new Dictionary<string, object?>
                {
                    ["u_scene"] = 0,
                    ["u_prev"] = 1,
                    ["u_feedback"] = _post.Feedback,
                    ["u_zoom"] = _post.Zoom,
                    ["u_rot"] = _post.Rot,
                    ["u_hue"] = _post.Hue,
                    ["u_res"] = new Vector2(_w, _h),
                });

                // The post pass reads the texture just written, so the feedback result is what
                // reaches the screen.
                ctx.UnbindFramebuffer();
                ctx.BindTextureUnit(cur, 0);
                Fullscreen("rm_post", new Dictionary<string, object?>
                {
                    ["u_tex"] = 0,
                    ["u_res"] = new Vector2(_w, _h),
                    ["u_t"] = _t,
                    ["u_crt"] = _post.Crt,
                    ["u_bend"] = _post.Bend,
                    ["u_chroma"] = _post.Chroma,
                    ["u_pix"] = _post.Pix,
                    ["u_flash"] = _post.Flash,
                    ["u_fade"] = Sat(_post.Fade),
                    ["u_glitch"] = _post.Glitch,
                    ["u_invert"] = _post.Invert,
                    ["u_kaleido"] = _post.Kaleido,
                    ["u_light"] = Sat(_post.Light),
                    ["u_off"] = Sat(_post.Off),
                    ["u_shake"] = _post.Shake,
                });

                ctx.PopBlendMode();
                // Flipped only after both passes, so next frame reads what was just written.
                _ping = !_ping;

                // Set only by Break during its scroller phase; cleared after use, so it never
                // survives into a frame that did not set it again.
                if (_overlay != null)
                {
                    ctx.PushBlendMode(BlendMode.Normal);
                    try
                    {
                        _overlay();
                    }
                    finally
                    {
                        ctx.PopBlendMode();
                        _overlay = null;
                    }
                }
            }
            finally
            {
                ctx.PopDepthTest();
            }

            // Diagnostics show the clamped time, the active section and how many text draws the
            // frame needed.
            OperatorDiagnostics.Set("t", _t);
            var (sec, _, _) = RmSong.SectionAt(_t);
            OperatorDiagnostics.Set("section", sec.ToString());
            OperatorDiagnostics.Set("drawBatches", _dyn);
            if (_fontError != null)
            {
                OperatorDiagnostics.Set("fontError", _fontError);
            }

            // Shaders whose compile callback has not fired stay listed here every frame until they
            // report in.
            var notCompiled = AllShaders.Where(s => !_compiled.Contains(s.id)).Select(s => s.id).ToArray();
            if (notCompiled.Length > 0)
            {
                OperatorDiagnostics.Set("shadersNotCompiled", string.Join(",", notCompiled));
            }
        }

        /// <summary>
        /// Runs every frame: re-registers the quad and all shaders, rebuilds render targets only on
        /// a size change, and retries whichever fonts are still missing.
        /// </summary>
        private void EnsureResources()
        {
            var ctx = _ctx;
            // Four floats per vertex, matching the layout of Quad.
            ctx.UploadMesh("rm2_quad", Quad, 4);
            foreach (var (id, vs, fs) in AllShaders)
            {
                // The callback records the id once UseShader reports the shader, feeding the
                // diagnostic in Render.
                ctx.UseShader(id, vs, fs,
                    _ => _compiled.Add(id));
            }

            // All three targets share the frame size, so one change recreates them together; a
            // resize also discards the feedback history.
            if (_rtW != _w || _rtH != _h)
            {
                foreach (string tex in new[] { "rm2_scene", "rm2_feedA", "rm2_feedB" })
                {
                    // An existing texture is deleted before recreation; half-float RGBA keeps
                    // feedback trails from banding as they decay.
                    if (ctx.TryGetTextureSize(tex, out _, out _))
                    {
                        ctx.DeleteTexture(tex);
                    }

                    ctx.CreateTexture(tex, _w, _h, RenderTargetFormat.Rgba16F);
                    ctx.SetTextureParameters(tex, TextureFilter.Linear, TextureWrap.ClampToEdge);
                }

                _rtW = _w;
                _rtH = _h;
            }

            // Each missing font is retried separately, so fonts that already loaded are kept.
            if (_mono == null || _impact == null || _black == null)
            {
                if (_mono == null)
                {
                    _mono = TryLoadFont("fonts/C64_Pro_Mono-STYLE.ttf");
                }

                if (_impact == null)
                {
                    _impact = TryLoadFont("fonts/impact.ttf");
                }

                if (_black == null)
                {
                    _black = TryLoadFont("fonts/ariblk.ttf");
                }

                // Collects the keys of fonts still null; when none are missing, the error clears.
                string[] missing = new (RmFont f, string key)[]
                    {
                        (_mono, "C64_Pro_Mono-STYLE"),
                        (_impact, "impact"),
                        (_black, "ariblk")
                    }
                    .Where(f => f.f == null).Select(f => f.key).ToArray();

                _fontError = missing.Length == 0
                    ? null
                    : "SDF font asset not (yet) loaded: " + string.Join(", ", missing);
            }
        }

        /// <summary>
        /// Returns null while the asset is unavailable, which the callers treat as "try again next
        /// frame".
        /// </summary>
        private RmFont TryLoadFont(string key)
        {
            var asset = Assets.TryGetAsset<SdfFontAsset>(key);
            return asset == null ? null : RmFont.From(asset);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Colour lookup matching the shader palette for the listed indices; any index not listed,
        /// including 15, gives the grey (0.584, 0.584, 0.584).
        /// </summary>
        private static Vector4 C64(int i) => i switch
        {
            0 => new(0, 0, 0, 1),
            1 => new(1, 1, 1, 1),
            2 => new(0.408f, 0.216f, 0.169f, 1),
            3 => new(0.439f, 0.643f, 0.698f, 1),
            4 => new(0.435f, 0.239f, 0.525f, 1),
            5 => new(0.345f, 0.553f, 0.263f, 1),
            6 => new(0.243f, 0.196f, 0.635f, 1),
            7 => new(0.722f, 0.78f, 0.435f, 1),
            8 => new(0.435f, 0.31f, 0.145f, 1),
            10 => new(0.604f, 0.404f, 0.349f, 1),
            13 => new(0.604f, 0.824f, 0.518f, 1),
            14 => new(0.486f, 0.443f, 0.855f, 1),
            _ => new(0.584f, 0.584f, 0.584f, 1),
        };

        /// <summary>
        /// TryAdd means a caller-supplied u_rect is kept; otherwise the quad spans the whole
        /// viewport, from (-1,-1) with size 2×2.
        /// </summary>
        private void Fullscreen(string shader, Dictionary<string, object?> u)
        {
            u.TryAdd("u_rect", new Vector4(-1, -1, 2, 2));
            _ctx.DrawMesh("rm2_quad", ShaderIds[shader], u);
        }

        /// <summary>
        /// Draws one scene shader into a pixel rectangle. var, amt and amt2 are free parameters
        /// interpreted by each scene, lt is its local time, uvr picks the part of the scene's uv
        /// space to show, res overrides the resolution the scene sees, and time replaces the song
        /// time.
        /// </summary>
        private void Scene(
            int id, float var = 0, float amt = 0, float amt2 = 0,
            float lt = 0,
            Vector4? rect = null, Vector4? uvr = null, Vector2? res = null,
            float? time = null,
            float gain = 1
        )
        {
            // Example at 1280×720 with rect (0, 0, 640, 360): NDC x is -1, y is 1 - 360/720×2 = 0,
            // size 1×1, so the top-left quarter of the screen.
            var pr = rect ?? new Vector4(0, 0, _w, _h);
            // rect is pixel space (top-left origin); NDC is bottom-left with y up
            var ndc = new Vector4(
                pr.X / _w * 2 - 1,
                1 - (pr.Y + pr.W) / _h * 2,
                pr.Z / _w * 2,
                pr.W / _h * 2);
            // res defaults to the rectangle's own size, so a small tile renders patterns at its
            // own scale unless the caller passes the full frame size.
            _ctx.DrawMesh("rm2_quad", ShaderIds["rm_s" + id], new Dictionary<string, object?>
            {
                ["u_rect"] = ndc,
                ["u_uvr"] = uvr ?? new Vector4(0, 0, 1, 1),
                ["u_res"] = res ?? new Vector2(pr.Z, pr.W),
                ["u_t"] = time ?? _t,
                ["u_lt"] = lt,
                ["u_beat"] = _beat,
                ["u_kick"] = _kick,
                ["u_energy"] = _energy,
                ["u_var"] = var,
                ["u_amt"] = amt,
                ["u_amt2"] = amt2,
                ["u_gain"] = gain,
            });
        }

        /// <summary>
        /// Flushes _batch as one draw with style st and font f's atlas; an empty batch draws
        /// nothing and uses no mesh name.
        /// </summary>
        private void DrawBatch(RmFont f, RmTextStyle st)
        {
            if (_batch.GlyphCount == 0)
            {
                return;
            }

            // Mesh names are reused frame to frame by draw order, so the n-th text draw of every
            // frame updates the same mesh.
            string mesh = "rm2_dyn_" + _dyn++;
            var data = _batch.ToArray();
            // HashSet.Add returns true only the first time, so each name is uploaded once and
            // updated afterwards.
            if (_knownMeshes.Add(mesh))
            {
                _ctx.UploadMesh(mesh, data, 4);
            }

            // The data is also written on the first frame, right after the upload.
            _ctx.UpdateMesh(mesh, data);
            _batch.Clear();
            // The batch is cleared before drawing because its data has already been copied out.
            _ctx.BindTextureUnit(f.TextureKey, 0);
            _ctx.DrawMesh(mesh, ShaderIds["rm_text"], new Dictionary<string, object?>
            {
                ["u_tex"] = 0,
                ["u_channel"] = f.ChannelMask,
                ["u_color"] = st.Color,
                ["u_color2"] = st.Color2,
                ["u_grad"] = st.Grad,
                ["u_outline"] = st.Outline,
                ["u_outlineW"] = st.OutlineW,
                ["u_soft"] = st.Soft,
                ["u_glow"] = st.Glow,
                ["u_glowColor"] = st.GlowColor,
                ["u_mode"] = st.Mode,
            });
        }

        /// <summary>
        /// Flushes _batch as solid rectangles: mode 2 makes the text shader output the flat colour
        /// without reading the glyph texture. It still draws through the mono font, so while that
        /// font is missing the queued rectangles are discarded.
        /// </summary>
        private void DrawRects(Vector4 color)
        {
            if (_mono == null)
            {
                _batch.Clear();
                return;
            }

            DrawBatch(_mono,
                new RmTextStyle { Color = color, Color2 = color, Mode = 2, Grad = new Vector2(0, 1) });
        }

        /// <summary>
        /// Converts top-down pixel rows into the bottom-up gl_FragCoord range the text shader
        /// expects, so Color lands at yTop and Color2 at yBottom; e.g. with _h 720, rows 100 to 200
        /// become (520, 620).
        /// </summary>
        private Vector2 Grad(float yTop, float yBottom) => new(_h - yBottom, _h - yTop);

        private static float Frac(float x) => x - MathF.Floor(x);
        private static float Sat(float x) => Math.Clamp(x, 0, 1);

        /// <summary>
        /// Cubic ease-out on the clamped input: 0.5 gives 1 - 0.125 = 0.875.
        /// </summary>
        private static float EaseOut(float x)
        {
            x = Sat(x);
            return 1 - (1 - x) * (1 - x) * (1 - x);
        }

        /// <summary>
        /// Deterministic pseudo-random value in [0, 1) from a sine; the same input always gives the
        /// same value.
        /// </summary>
        private static float Hash(float n) => Frac(MathF.Sin(n) * 43758.547f);

        /// <summary>
        /// Zero before t0, 1 at t0, then exponential decay: with decay 6 it falls to about 0.05
        /// after half a second.
        /// </summary>
        private float Pulse(float t0, float decay) => _t < t0 ? 0 : MathF.Exp(-(_t - t0) * decay);
        /// <summary>
        /// Linear 0-to-1 ramp between the two times, clamped outside them.
        /// </summary>
        private float Ramp(float t0, float t1) => Sat((_t - t0) / (t1 - t0));

        /// <summary>
        /// Converts a beat number into song seconds via RmSong.BeatTime.
        /// </summary>
        private static float BT(float beat) => RmSong.BeatTime(beat);

        // monospace layout must leave the text inside the frame even on a portrait window
        private float MonoAdvPerEm => _mono != null ? _mono.Advance('M', '\0', 1f) : 0.6f;
        /// <summary>
        /// Caps the font size so cols monospace columns fit into width. Example: a 720×1280 window
        /// asking for 1280 × 0.064 ≈ 82 px over 33 columns in 590 px gives 590 / (33 × 0.6) ≈ 30 px
        /// with the fallback advance.
        /// </summary>
        private float MonoFit(float want, int cols, float width) => Math.Min(want, width / (cols * MonoAdvPerEm));

        private static Vector4 Rgba(float r, float g, float b, float a = 1) => new(r, g, b, a);
        private static Vector4 WithA(Vector4 c, float a) => new(c.X, c.Y, c.Z, c.W * a);

        /// <summary>
        /// Scales and rotates about point c, then adds offset; System.Numerics multiplies row
        /// vectors, so the factors apply left to right.
        /// </summary>
        private static Matrix3x2 About(Vector2 c, float scale, float rot, Vector2 offset = default) =>
            Matrix3x2.CreateTranslation(-c)
            * Matrix3x2.CreateScale(scale)
            * Matrix3x2.CreateRotation(rot)
            * Matrix3x2.CreateTranslation(c + offset);

        /// <summary>
        /// Pulse from the first word in the line equal to word (ordinal match); 0 when the line
        /// lacks it.
        /// </summary>
        private float WordPulse(int line, string word, float decay)
        {
            foreach (var w in RmSong.Lines[line].Words)
            {
                if (string.Equals(w.Text, word, StringComparison.Ordinal))
                {
                    return Pulse(w.Start, decay);
                }
            }

            return 0;
        }

        /// <summary>A flash that decays from each section's downbeat.</summary>
        private float SectionFlash(float decay = 6)
        {
            // The first section starting at time 0 gets no flash, so the opening is not washed
            // out.
            var (_, start, _) = RmSong.SectionAt(_t);
            return start > 0 ? Pulse(start, decay) : 0;
        }

        #endregion

        #region Direction

        /// <summary>
        /// Exactly one section method runs per frame; a section value not listed falls through to
        /// Tail.
        /// </summary>
        private void Direct()
        {
            var (sec, _, _) = RmSong.SectionAt(_t);
            switch (sec)
            {
                case RmSong.Sec.Intro:
                    Intro();
                    break;
                case RmSong.Sec.Verse1:
                    Verse1();
                    break;
                case RmSong.Sec.Chorus1:
                    Chorus(0);
                    break;
                case RmSong.Sec.Verse2:
                    Verse2();
                    break;
                case RmSong.Sec.Chorus2:
                    Chorus(1);
                    break;
                case RmSong.Sec.Verse3:
                    Verse3();
                    break;
                case RmSong.Sec.Break:
                    Break();
                    break;
                case RmSong.Sec.Bridge:
                    Bridge();
                    break;
                case RmSong.Sec.Chorus3:
                    Chorus(2);
                    break;
                case RmSong.Sec.Outro:
                    Outro();
                    break;
                default:
                    Tail();
                    break;
            }

            // Sections may already have set a flash; the downbeat flash only raises it, never
            // lowers it.
            _post.Flash = MathF.Max(_post.Flash, SectionFlash() * 0.6f);
        }

        #endregion

        #region Introduction — loading a C64 PRG, BASIC READY and the Commodore boot style credits

        /// <summary>
        /// A 40×25 character grid inside 82% of the width and 72% of the height, offset 9% and 14%,
        /// the same inner rectangle as the scene shaders' innerScreen. The font size is the smaller
        /// of the column-fit size and the row height.
        /// </summary>
        private (float x, float y, float adv, float rh, float size) BootGrid()
        {
            const int cols = 40;
            const int rows = 25;
            float adv = _w * 0.82f / cols;
            float rh = _h * 0.72f / rows;
            float size = Math.Min(adv / MonoAdvPerEm, rh);
            return (_w * 0.09f, _h * 0.14f, adv, rh, size);
        }

        private void BootText(int row, int col, string s)
        {
            if (_mono == null)
            {
                return;
            }

            var g = BootGrid();
            float capY = _mono.CapHeight * g.size / _mono.Em;
            // Text is centred in its row: the row top plus half the spare height plus the cap
            // height puts the baseline under the caps.
            float y = g.y + row * g.rh + (g.rh - g.size) * 0.5f + capY;
            for (int i = 0; i < s.Length; i++)
            {
                _batch.Glyph(_mono, s[i], g.x + (col + i) * g.adv, y, g.size);
            }
        }

        /// <summary>
        /// Adds a filled cell to _batch about 62% of each 0.625 s period, none otherwise; the
        /// caller must flush it with DrawRects.
        /// </summary>
        private void BootCursor(int row, int col)
        {
            if (Frac(_t * 1.6f) > 0.5f)
            {
                return;
            }

            var g = BootGrid();
            _batch.Rect(g.x + col * g.adv, g.y + row * g.rh, g.x + (col + 1) * g.adv, g.y + (row + 1) * g.rh);
        }

        /// <summary>
        /// One character appears at t0 and one more each perChar seconds. Example: "LOAD" from t0 =
        /// 10 at 0.14 s per character shows "LOA" at 10.3, since 0.3 / 0.14 = 2 plus one.
        /// </summary>
        private static string Typed(string s, float t, float t0, float perChar) =>
            t < t0 ? "" : s.Substring(0, Math.Min(s.Length, (int)((t - t0) / perChar) + 1));

        private void BootHeader()
        {
            BootText(1, 4, "**** RASTER MAGIC BASIC V2 ****");
            BootText(3, 1, "64K RAM SYSTEM  38911 BASIC BYTES FREE");
            BootText(5, 0, "READY.");
        }

        /// <summary>
        /// Three phases keyed to beats before the verse: the typed load sequence until B(-6), the
        /// inner screen wiping away until B(0), then the full scene with the title stomping into
        /// the downbeat.
        /// </summary>
        private void Intro()
        {
            // Sections[1] is the section after the intro; its start is where the music drops.
            float dStart = RmSong.Sections[1].Start;
            // the drop is the downbeat of a 4-bar phrase; schedules are derived from it
            float bDrop = MathF.Floor(RmSong.Beat(dStart - 2.5f));
            // Schedules are in whole beats relative to the drop, so they follow the song's tempo.
            float B(float n) => BT(bDrop + n);
            float tTyped = B(-6);
            float tScreen = B(0);
            // The CRT effect climbs from 0.5 to full over the beat when the search starts.
            _post.Crt = 0.5f + 0.5f * Ramp(B(-9), B(-8));
            // Fades in from black over the first 0.8 s of the song.
            _post.Fade = 1 - Ramp(0, 0.8f);

            if (_t < tTyped)
            {
                // The scene's amt switches on once searching begins at B(-9).
                float spin = _t > B(-9) ? 1 : 0;
                Scene(0, 0, spin);
                if (_mono == null)
                {
                    return;
                }

                BootHeader();
                // Each later step moves the cursor to the row after the newest message, so the
                // cursor always trails the last printed line.
                string typing = Typed("LOAD", _t, B(-13), 0.14f);
                BootText(6, 0, typing);
                int crow = 6;
                int ccol = typing.Length;
                if (_t >= B(-11))
                {
                    BootText(8, 0, "PRESS PLAY ON TAPE");
                    crow = 9;
                    ccol = 0;
                }

                if (_t >= B(-10))
                {
                    BootText(9, 0, "OK");
                    crow = 11;
                    ccol = 0;
                }

                if (_t >= B(-9))
                {
                    BootText(11, 0, "SEARCHING");
                    crow = 12;
                }

                if (_t >= B(-8))
                {
                    BootText(12, 0, "FOUND RASTER MAGIC");
                    crow = 13;
                }

                if (_t >= B(-7))
                {
                    BootText(13, 0, "LOADING");
                    crow = 14;
                }

                // Text is flushed before the cursor rectangle is queued, because the rectangle
                // needs a different draw mode.
                DrawBatch(_mono, RmTextStyle.Solid(BootInk));
                BootCursor(crow, ccol);
                DrawRects(BootInk);
                return;
            }

            if (_t < tScreen)
            {
                // Quantised to 48 steps so the wipe moves in hard bands.
                float by = Ramp(tTyped, tScreen - 0.35f);
                by = MathF.Floor(by * 48f) / 48f;
                Scene(0, 1, 1);
                Title(1, 0);
                // C64 style SCREEN reveal: growing inner rectangle + raster bars behind
                float yTop = _h * (0.14f + 0.72f * by);
                // The rectangle spans from yTop to the bottom of the inner screen; uvr maps it to
                // the matching slice of full-frame uv and res keeps the full frame size, so the
                // inset lines up with what a full-screen draw would show.
                if (by < 1)
                {
                    Scene(0, 2, 1, 0,
                        rect: new Vector4(_w * 0.09f, yTop, _w * 0.82f, _h * 0.86f - yTop),
                        uvr: new Vector4(0.09f, 0.14f, 0.82f, 0.72f * (1 - by)),
                        res: new Vector2(_w, _h));
                }

                return;
            }

            // song up: everything lands on the drop
            float tHit = Ramp(tScreen, tScreen + 0.5f);
            // The scene's amt rises from 0.2 to 0.5 over the first half second after the screen
            // appears.
            Scene(1, 0, 0.2f + 0.3f * tHit);
            // In the last 0.35 s before the drop the title grows to 3.5× and fades out.
            float tStomp = Ramp(dStart - 0.35f, dStart);
            Title(1 + tStomp * 2.5f, tStomp);
            _post.Flash = Pulse(tScreen, 5);
            _post.Chroma = 0.5f + _kick;
        }

        /// <summary>
        /// Draws the two title words centred, scaled by scale about the frame centre with a small
        /// kick pump; fade 1 makes them invisible.
        /// </summary>
        private void Title(float scale, float fade)
        {
            if (_impact == null)
            {
                return;
            }

            float size = _h * 0.25f;
            float capY = _impact.CapHeight * size / _impact.Em;
            var c = new Vector2(_w * 0.5f, _h * 0.5f);
            // Up to 6% bigger on each beat.
            float pump = 1 + 0.06f * _kick;
            var xf = About(c, scale * pump, 0);
            // The first baseline sits slightly above centre; the second sits one cap height plus a
            // gap lower.
            float y1 = _h * 0.5f - 0.1f * size;
            float y2 = y1 + capY + 0.12f * size;
            _batch.Text(_impact, "RASTER", c.X - _impact.Measure("RASTER", size, 0.04f) / 2, y1, size, xf, 0.04f);
            _batch.Text(_impact, "MAGIC", c.X - _impact.Measure("MAGIC", size, 0.04f) / 2, y2, size, xf, 0.04f);
            float alpha = 1 - fade;
            // The gradient spans from the top of the first word's caps to the second word's
            // baseline, so both words share one colour sweep.
            DrawBatch(_impact, new RmTextStyle
            {
                Color = WithA(C64(7), alpha),
                Color2 = WithA(C64(10), alpha),
                Grad = Grad(y1 - capY, y2),
                Outline = WithA(Black, alpha),
                OutlineW = 3.5f,
                Glow = 0.6f * alpha,
                GlowColor = Rgba(0.4f, 0.3f, 1, 0.8f),
            });
        }

        #endregion

        #region Verse 1 — Raster bars, screens, the cracktro

        /// <summary>
        /// Background raster bars build up toward the screen cue, post effects follow the kick, and
        /// the cracktro scroller and typed lyrics are layered on top.
        /// </summary>
        private void Verse1()
        {
            float vStart = RmSong.Sections[1].Start;
            // Bars amount: 0.25 at the verse start, 0.7 at CueBars, 1.0 at CueScreen.
            float bars = 0.25f + 0.45f * Ramp(vStart, CueBars) + 0.3f * Ramp(CueBars, CueScreen);
            float screen = _t >= CueScreen ? 1 : 0;
            Scene(1, 0, bars, screen);
            _post.Crt = 0.9f;
            // Pixel cells scale with height, e.g. 2.4 px at 720 rows, never below 1.
            _post.Pix = Math.Max(1, _h / 300f);
            _post.Chroma = 0.4f + 0.8f * _kick;
            _post.Flash = Pulse(CueScreen, 7) * 0.5f;
            _post.Glitch = Pulse(CueSing, 5) * 0.6f;

            if (_t >= CueCracktro)
            {
                CracktroScroller(_t - CueCracktro);
            }

            // Only lines starting between the verse start and the next section are shown.
            TypewriterLyrics(vStart, RmSong.Sections[2].Start);
        }

        /// <summary>
        /// Timed lyrics: each line types in character by character,
        /// with a blinking cursor after the latest one.
        /// </summary>
        private void TypewriterLyrics(float from, float to)
        {
            if (_mono == null)
            {
                return;
            }
            // Index of the latest line already started (with the 0.05 s argument); negative means
            // no line yet, and nothing is drawn.
            int last = RmSong.LastStartedLine(_t, 0.05f);
            if (last < 0)
            {
                return;
            }

            // Sized so a line of 33 monospace columns fits in 82% of the width.
            float size = MonoFit(_h * 0.064f, 33, _w * 0.82f);
            float rowGap = size * 1.45f;
            float x0 = _w * 0.1f;
            float y = _h * 0.68f;
            // Up to three lines, the newest at the bottom row and older ones stacked upward,
            // stopping at the first line outside the section window.
            for (int k = 0, li = last; li >= 0 && k < 3; k++, li--)
            {
                var line = RmSong.Lines[li];
                if (line.Start < from - 0.1f || line.Start >= to)
                {
                    break;
                }

                float row = y - k * rowGap;
                // Opacity factor per age: 1 for the newest line, then 0.4 and 0.25.
                float fade = k == 0 ? 1f : 0.55f - 0.15f * k;

                // build the visible string word by word
                string full = line.Text.ToUpperInvariant();
                // Offsets into the upper-cased text advance by each word's length plus one space,
                // so the text is expected to be the words joined by single spaces.
                var sb = new StringBuilder();
                int filled = 0;
                foreach (var w in line.Words)
                {
                    if (_t < w.Start - 0.03f)
                    {
                        break;
                    }

                    // Each word types at one character per 0.04 s, starting 0.03 s before its sung
                    // start.
                    int n = Math.Min(w.Text.Length, (int)((_t - (w.Start - 0.03f)) / 0.04f) + 1);
                    sb.Append(full, filled, n);
                    filled += w.Text.Length;
                    // A partly typed word ends the line, so later words never show before it
                    // completes.
                    if (n < w.Text.Length)
                    {
                        break;
                    }

                    if (filled < full.Length)
                    {
                        sb.Append(' ');
                        filled++;
                    }
                }

                string vis = sb.ToString();
                float adv = _mono.Advance('M', '\0', size);

                // dark translucent panel behind the text (the classic lyrics-box look)
                _batch.Rect(x0 - adv * 0.5f, row - size * 0.85f, x0 + adv * (vis.Length + 1.5f),
                    row + size * 0.35f);
                // The panel is queued and flushed before the glyphs, so the text draws on top;
                // older lines get a lighter panel.
                DrawRects(Rgba(0.02f, 0.02f, 0.1f, fade == 1 ? 0.9f : 0.75f));

                for (int i = 0; i < vis.Length; i++)
                {
                    _batch.Glyph(_mono, vis[i], x0 + i * adv, row, size);
                }

                // The newest line is white at full opacity; older lines are grey at 0.6 and 0.45.
                var ink = k == 0 ? C64(1) : C64(15);
                DrawBatch(_mono, RmTextStyle.Solid(WithA(ink, Math.Min(1, fade + 0.2f))));

                // The cursor shows only after the newest line, for 60% of each blink period.
                if (k == 0 && Frac(_t * 2.2f) < 0.6f)
                {
                    _batch.Rect(x0 + vis.Length * adv, row - size * 0.7f,
                        x0 + (vis.Length + 0.9f) * adv, row + size * 0.15f);
                    DrawRects(C64(13));
                }
            }
        }

        /// <summary>
        /// Right-to-left scroller of one fixed message, entering from the right edge and moving 32%
        /// of the width per second.
        /// </summary>
        private void CracktroScroller(float lt)
        {
            if (_impact == null)
            {
                return;
            }

            string msg = "   CRACKED BY THE RASTER CREW  *  TRAINED +3  *  CALL OUR BOARD AT 300 BAUD  *  GREETINGS TO ALL TAPE DECK HEROES  *  ";
            float size = _h * 0.075f;
            float x = _w - lt * _w * 0.32f;
            float baseY = _h * 0.86f;
            for (int i = 0; i < msg.Length; i++)
            {
                char c = msg[i];
                float adv = _impact.Advance(c, '\0', size);
                // Off-screen glyphs are skipped but still advance x, so visible letters keep their
                // place in the message.
                if (x > -adv && x < _w)
                {
                    float y = baseY + MathF.Sin(x / _w * 7 + _t * 3) * _h * 0.035f;
                    _batch.Glyph(_impact, c, x, y, size);
                }

                x += adv;
            }

            // One draw for all visible letters: a white-to-palette gradient with a dark outline.
            DrawBatch(_impact, new RmTextStyle
            {
                Color = C64(1), Color2 = C64(14), Grad = Grad(baseY - size * 0.8f, baseY + size * 0.1f),
                Outline = C64(6), OutlineW = 2.5f,
            });
        }

        #endregion

        #region Choruses — one explosive high-energy scene per chorus, each different

        /// <summary>
        /// The active line's text, a per-variant background and kinetic post effects tied to
        /// particular sung words.
        /// </summary>
        private void Chorus(int variant)
        {
            // li is the line currently shown, which may be negative between lines; the post
            // effects key off the last started line instead.
            int li = RmSong.LineIndexAt(_t, 0.05f, 0.25f);
            var (_, secStart, _) = RmSong.SectionAt(_t);
            float cLt = _t - secStart;
            // kinetic lyric: does the current line carry the theme?
            int last = RmSong.LastStartedLine(_t, 0.05f);
            // Lines starting with "Setting" switch the chorus into its feedback look.
            bool theme = last >= 0 && RmSong.Lines[last].Words[0].Text == "Setting";

            // In the third chorus a themed line swaps the background for scene 5 with heavy,
            // slowly turning feedback.
            if (variant == 2 && theme)
            {
                Scene(5, 1, _kick * 0.5f);
                _post.Feedback = 0.75f;
                _post.Zoom = 0.012f;
                _post.Rot = 0.004f;
                _post.Hue = 0.004f;
            }
            else
            {
                // Scene 2 is shared by all choruses with variant as its selector; in the third it
                // is dimmed to make room for the additive scene 6 layer.
                Scene(2, variant, 0.35f + 0.4f * _energy, gain: variant == 2 ? 0.45f : 1);
                if (variant == 2)
                {
                    // The extra layer adds light on top, and blending is restored right after so
                    // later text draws blend normally.
                    _ctx.PushBlendMode(BlendMode.Additive);
                    Scene(6, 1, 1, 1, gain: 0.8f);
                    _ctx.PopBlendMode();
                }
            }

            // In the second chorus a themed line adds a small scene 3 inset in the top-right
            // corner.
            if (variant == 1 && theme)
            {
                Scene(3, 0, 1, 1, rect: new Vector4(_w * 0.72f, _h * 0.05f, _w * 0.25f, _h * 0.3f));
            }

            // Each later chorus uses less CRT and more chroma and bend.
            _post.Crt = variant == 0 ? 0.45f : variant == 1 ? 0.3f : 0.15f;
            _post.Chroma = 0.5f + 1.6f * _kick + variant * 0.4f;
            _post.Bend = 0.003f + variant * 0.002f;
            // Shake picks a new random direction 30 times a second and scales with the kick, so it
            // only jolts on beats.
            _post.Shake = new Vector2(Hash(MathF.Floor(_t * 30)) - 0.5f, Hash(MathF.Floor(_t * 30) + 3) - 0.5f) *
                          0.006f * _kick;

            if (last >= 0)
            {
                // Sung words trigger effects: "pixels" briefly coarsens to 15 px cells, "line"
                // flashes, "bend" and "frame" warp the frame.
                _post.Pix = 1 + 14 * WordPulse(last, "pixels", 3);
                _post.Flash = 0.45f * WordPulse(last, "line", 8);
                _post.Bend += 0.05f * WordPulse(last, "bend", 1.6f) + 0.02f * WordPulse(last, "frame", 3);
                // Inverts only while the "magic" pulse exceeds 0.5, i.e. for ln 2 / 10 ≈ 0.07 s
                // after the word.
                _post.Invert = WordPulse(last, "magic", 10) > 0.5f ? 1 : 0;
                float al = WordPulse(last, "alight", 1.2f);
                _post.Flash = MathF.Max(_post.Flash, al * 0.35f);
                // In the first two choruses the theme feedback eases in over the first second of
                // the section.
                if (theme && variant < 2)
                {
                    _post.Feedback = 0.55f * Sat(cLt);
                    _post.Zoom = 0.01f;
                    _post.Hue = 0.01f;
                }

                if (variant == 2)
                {
                    _post.Glitch = 0.15f + 0.5f * WordPulse(last, "time", 4);
                }
            }

            // The lyric is drawn last so it sits over the scene and inset.
            if (li >= 0)
            {
                KineticLine(li, variant);
            }
        }

        /// <summary>Kinetic lyric: the active line springs/snaps in one word at a time.</summary>
        private void KineticLine(int li, int variant)
        {
            if (_impact == null)
            {
                return;
            }

            // Lines longer than five words use a smaller size so the wrapped layout fits.
            var line = RmSong.Lines[li];
            float size = _h * (line.Words.Length > 5 ? 0.15f : 0.19f);
            var layout = Layout(line, _impact, size, _w * 0.9f, _h * 0.5f, 1.05f, true);

            // The highlighted word is the latest one whose start, 0.03 s early, has passed.
            int active = -1;
            for (int i = 0; i < line.Words.Length; i++)
            {
                if (_t >= line.Words[i].Start - 0.03f)
                {
                    active = i;
                }
            }

            // fade rises from 0 to 1 in the 0.25 s after the line ends, enlarging the words while
            // they fade out.
            float fade = Ramp(line.End, line.End + 0.25f);
            float capY = _impact.CapHeight * size / _impact.Em;
            bool alight = line.Words[0].Text == "Setting";
            var ink = variant == 0 ? C64(7) : variant == 1 ? Rgba(1, 0.55f, 0.15f) : Rgba(0.2f, 1, 0.95f);

            for (int i = 0; i < line.Words.Length; i++)
            {
                // Words not yet reached are skipped, but their layout slots stay reserved.
                float age = _t - (line.Words[i].Start - 0.03f);
                if (age < 0)
                {
                    continue;
                }

                var w = line.Words[i];
                string s = w.Text.ToUpperInvariant();
                // In the third chorus a word shows random letters for its first 0.14 s.
                if (variant == 2 && age < 0.14f)
                {
                    s = Scramble(s, i);
                }

                (float x, float y, float adv) = layout[i];
                // Scale starts at 2.3 and settles to 1 with rate 13, plus up to 0.6 as the line
                // fades.
                float scale = 1 + 1.3f * MathF.Exp(-age * 13) + fade * 0.6f;
                // The tilt is random per line and word, fixed by hashing, and straightens over
                // time.
                float rot = (Hash(li * 13 + i) - 0.5f) * 0.35f * MathF.Exp(-age * 7);
                // Fades in within 0.05 s of the word's start and out with the line.
                float alpha = Sat(age / 0.05f) * (1 - fade);

                // The pivot is the word's visual centre, half its width right of the pen and half
                // the cap height above the baseline.
                var xf = About(new Vector2(x + adv * 0.5f, y - capY * 0.5f), scale, rot);
                bool isActive = i == active;
                var fill = isActive ? ink : White;
                var fill2 = isActive ? ink : White;
                float glow = isActive ? 0.5f : 0.2f;
                var glowC = WithA(ink, 0.9f);
                if (alight && w.Text == "alight")
                {
                    // the vocal's one hot light
                    float fl = 0.5f + 0.5f * MathF.Sin(_t * 30);
                    fill = Rgba(1, 0.95f, 0.4f);
                    fill2 = Rgba(1, 0.25f + 0.2f * fl, 0.05f);
                    glow = 1;
                    glowC = Rgba(1, 0.4f, 0.05f);
                }

                // Third-chorus chromatic split: magenta and cyan copies offset left and right,
                // added before the main word, with the offset shrinking from 4 × to 1 × its base.
                if (variant == 2)
                {
                    float ex = _h * 0.006f * (1 + 3 * MathF.Exp(-age * 6));
                    _ctx.PushBlendMode(BlendMode.Additive);
                    _batch.Text(_impact, s, x, y, size, xf * Matrix3x2.CreateTranslation(-ex, 0));
                    DrawBatch(_impact, RmTextStyle.Solid(Rgba(1, 0.1f, 0.6f, 0.8f * alpha)));
                    _batch.Text(_impact, s, x, y, size, xf * Matrix3x2.CreateTranslation(ex, 0));
                    DrawBatch(_impact, RmTextStyle.Solid(Rgba(0.1f, 0.8f, 1, 0.8f * alpha)));
                    _ctx.PopBlendMode();
                }

                // The main word is drawn after the split copies so it covers them.
                _batch.Text(_impact, s, x, y, size, xf);
                DrawBatch(_impact, new RmTextStyle
                {
                    Color = WithA(fill, alpha),
                    Color2 = WithA(fill2, alpha),
                    Grad = Grad(y - capY, y),
                    Outline = WithA(Black, alpha),
                    OutlineW = 4,
                    Glow = glow * alpha,
                    GlowColor = glowC,
                });
            }
        }

        /// <summary>
        /// Replaces every character with a letter A–Z picked from the time and position; it changes
        /// 30 times a second and keeps the word's length.
        /// </summary>
        private string Scramble(string word, int seed)
        {
            var a = word.ToCharArray();
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = (char)('A' + (int)(Hash(MathF.Floor(_t * 30) + i * 7.1f + seed * 3.3f) * 26));
            }

            return new string(a);
        }

        /// <summary>Greedy word wrap into centred lines, returning each word's pen position and width.</summary>
        private List<(float x, float y, float adv)> Layout(RmSong.Line line, RmFont f, float size,
            float maxW, float cy, float lineGap, bool upper)
        {
            // Words are measured in the case they will be drawn in, so upper-cased text gets
            // upper-case widths.
            float[] advs = line.Words.Select(w => f.Measure(upper ? w.Text.ToUpperInvariant() : w.Text, size))
                .ToArray();
            // Gaps between words are 10% wider than a normal space.
            float sp = f.Advance(' ', '\0', size) * 1.1f;
            var lines = new List<(int a, int b, float w)>();
            int start = 0;
            float w0 = 0;
            for (int i = 0; i < advs.Length; i++)
            {
                float add = (i == start ? 0 : sp) + advs[i];
                // A word only wraps when it is not the first on its row, so a word wider than maxW
                // still gets its own row instead of an empty row.
                if (i > start && w0 + add > maxW)
                {
                    lines.Add((start, i, w0));
                    start = i;
                    w0 = advs[i];
                }
                else
                {
                    w0 += add;
                }
            }

            // The last row is closed after the loop; every word belongs to exactly one row.
            lines.Add((start, advs.Length, w0));
            float capY = f.CapHeight * size / f.Em;
            float rowH = capY * 1.25f * lineGap;
            // The block height counts only the cap height of the last row, so cap tops and the
            // last baseline centre on cy. Example: capY 100, lineGap 1, two rows: rowH 125, height
            // 225, so with cy 360 the block starts at 247.5 and baselines fall at 347.5 and 472.5.
            float y = cy - (lines.Count * rowH - (rowH - capY)) * 0.5f;
            var res = new List<(float, float, float)>(advs.Length);
            for (int li = 0; li < lines.Count; li++)
            {
                // Rows are centred on the frame centre, whatever maxW is.
                float x = _w * 0.5f - lines[li].w * 0.5f;
                float ly = y + capY + li * rowH;
                for (int i = lines[li].a; i < lines[li].b; i++)
                {
                    res.Add((x, ly, advs[i]));
                    x += advs[i] + sp;
                }
            }

            return res;
        }

        #endregion

        #region Verse 2 — the Copper, tracker-style score, breakbeats, music to code, Paula

        /// <summary>
        /// Twelve note names, each two characters, so every tracker cell keeps the same width.
        /// </summary>
        private static readonly string[] Notes =
        {
            "C-", "C#", "D-", "D#", "E-", "F-", "F#", "G-", "G#", "A-", "A#", "B-",
        };

        /// <summary>
        /// Scene 3 drives the background, bars fading in at the Copper cue and partly giving way to
        /// the ocean layer after the tracker cue; the tracker panel and bouncing lyrics sit on top.
        /// </summary>
        private void Verse2()
        {
            // Copper chrome bars + ocean drift in the background
            float bars = Ramp(CueCopper, CueCopper + 1) * (1 - 0.4f * Ramp(CueTracker, CueTracker + 1.2f));
            float ocean = Ramp(CueTracker, CueTracker + 0.5f);
            Scene(3, 0, bars, ocean);
            _post.Crt = 0.5f;
            _post.Chroma = 0.3f + 0.6f * _kick;

            // Between the breakbeats and Paula cues the feedback trails shrink toward the centre.
            if (_t >= CueBreakbeats && _t < CuePaula)
            {
                _post.Feedback = 0.6f;
                _post.Zoom = -0.006f; // trails suck inward, the classic 'infinite zoom' feedback
            }

            // Paula cue: a vertical jolt on the kick, new 40 times a second.
            if (_t >= CuePaula && _t < CueShowing)
            {
                _post.Shake = new Vector2(0, (Hash(MathF.Floor(_t * 40)) - 0.5f) * 0.012f * _kick);
            }

            _post.Flash = Pulse(CueShowing, 6) * 0.4f;
            if (_t >= CueTracker && _t < CuePaula + 0.45f)
            {
                // The panel fades in over 0.3 s at the tracker cue and out over the 0.4 s after
                // Paula.
                TrackerPanel(Ramp(CueTracker, CueTracker + 0.3f) * (1 - Ramp(CuePaula + 0.05f, CuePaula + 0.45f)));
            }

            BounceLyrics();
        }

        /// <summary>
        /// Deterministic pattern cell: the same row and channel always give the same text, so rows
        /// scroll without flicker.
        /// </summary>
        private string TrackerCell(int row, int ch)
        {
            float h = Hash(row * 7.31f + ch * 91.7f);
            // Channel 0 hits every fourth row, channel 1 on rows 4, 12, 20…, channel 2 randomly
            // about 45% of rows, channel 3 on even rows about 70% of the time.
            bool note = ch switch
            {
                0 => row % 4 == 0,
                1 => row % 8 == 4,
                2 => h > 0.55f,
                _ => row % 2 == 0 && h > 0.3f
            };
            if (!note)
            {
                return "--- 00 000";
            }

            // Hash is below 1, so the note index is always 0–11.
            int n = (int)(Hash(row * 3.1f + ch) * 12);
            int oct = ch == 1 ? 2 : ch == 0 ? 1 : 3;
            int inst = ch + 1;
            // Masking to 0xF3F keeps the effect value within three hex digits.
            int fx = (int)(Hash(row + ch * 5.5f) * 4096) & 0xF3F;
            return $"{Notes[n]}{oct} {inst:X2} {fx:X3}";
        }

        private void TrackerPanel(float alpha)
        {
            if (_mono == null || alpha <= 0)
            {
                return;
            }

            // four Paula voices as a tracker pattern
            float size = MonoFit(_h * 0.03f, 51, _w * 0.92f);
            // The panel is sized for 51 monospace columns in 92% of the width; a row of four cells
            // is 46 characters and the panel is 49 advances wide.
            float adv = _mono.Advance('0', '\0', size);
            float rowH = size * 1.2f;
            float panW = adv * 49;
            float x0 = (_w - panW) * 0.5f;
            float y0 = _h * 0.62f;
            // About 9.07 rows per second, one row every 110 ms.
            float rowHz = 8 / 0.88236f; // simulated tempo: one row per 110 ms
            int curRow = (int)((_t - CueTracker) * rowHz);

            // panel
            _batch.Rect(x0 - adv, y0 - rowH * 0.5f, x0 + panW + adv, y0 + rowH * 9.5f);
            // The background panel spans nine rows; the highlight bar below marks the fifth row,
            // where the current row is drawn.
            DrawRects(Rgba(0.05f, 0.05f, 0.15f, 0.8f * alpha));
            _batch.Rect(x0 - adv, y0 + rowH * 4, x0 + panW + adv, y0 + rowH * 5 + size * 0.15f);
            DrawRects(Rgba(0.35f, 0.1f, 0.45f, 0.9f * alpha));

            // Rows from four before to four after the current one; rows before the start of the
            // pattern are left blank.
            for (int k = -4; k <= 4; k++)
            {
                int row = curRow + k;
                if (row < 0)
                {
                    continue;
                }

                // Row numbers wrap every 64 rows and print as two hex digits.
                string line = $"{row & 0x3F:X2}|" + string.Join("|", Enumerable.Range(0, 4)
                    .Select(ch => TrackerCell(row, ch)));
                float y = y0 + (k + 4) * rowH + size * 0.85f;
                for (int i = 0; i < line.Length; i++)
                {
                    _batch.Glyph(_mono, line[i], x0 + i * adv, y, size);
                }
            }

            DrawBatch(_mono, RmTextStyle.Solid(Rgba(0.75f, 0.85f, 1, alpha)));
        }

        /// <summary>Each word drops in and bounces as it is sung.</summary>
        private void BounceLyrics()
        {
            if (_black == null)
            {
                return;
            }

            // Only lines tagged "verse2" bounce; other lines leave this layer empty.
            int li = RmSong.LineIndexAt(_t, 0.05f, 0.2f);
            if (li < 0 || RmSong.Lines[li].Section != "verse2")
            {
                return;
            }

            var line = RmSong.Lines[li];
            float size = _h * 0.095f;
            // Words wrap around 18% of the height, near the top.
            var layout = Layout(line, _black, size, _w * 0.88f, _h * 0.18f, 1.1f, false);
            float capY = _black.CapHeight * size / _black.Em;
            float fade = Ramp(line.End, line.End + 0.2f);
            for (int i = 0; i < line.Words.Length; i++)
            {
                float age = _t - (line.Words[i].Start - 0.03f);
                if (age < 0)
                {
                    continue;
                }

                (float x, float y, float adv) = layout[i];
                // Each word drops from 45% of the height above its slot and bounces on a decaying
                // |cos|, first touching down at about 0.14 s (π / 22).
                float hop = -_h * 0.45f * MathF.Exp(-age * 4.5f) * MathF.Abs(MathF.Cos(age * 11));
                float alpha = Sat(age / 0.08f) * (1 - fade);
                // After the line ends, words also slide 10% of the height downward while they
                // fade.
                _batch.Text(_black, line.Words[i].Text, x, y + hop - fade * _h * 0.1f, size);
                DrawBatch(_black, new RmTextStyle
                {
                    Color = WithA(Rgba(1, 0.9f, 0.35f), alpha),
                    Color2 = WithA(Rgba(0.95f, 0.25f, 0.55f), alpha),
                    Grad = Grad(y + hop - capY, y + hop),
                    Outline = WithA(Rgba(0.15f, 0.02f, 0.25f), alpha),
                    OutlineW = 3.5f,
                });
            }
        }

        #endregion

        #region Verse 3 — compo results: ~64K, shading, flat, winning (PC demo style)

        /// <summary>
        /// Row 2 is the highlighted winner; the empty row types as nothing and draws nothing.
        /// </summary>
        private static readonly string[] Results =
        {
            "PC DEMO COMPETITION - RESULTS", "", "1. RASTER MAGIC ........ 1337", "2. TUNNEL VISION ....... 1024",
            "3. FLAT SHADED DREAMS ..  640", "4. SIXTY-FOUR K ........  512",
        };

        /// <summary>
        /// Scene 4 is steered by cues: its var goes to 1 at "Four" and 2 at "Winning", the smooth
        /// switch turns on at "Flat", and the spin ramps between the shading and flat cues.
        /// </summary>
        private void Verse3()
        {
            float cam = _t >= CueFour ? 1f : 0f; // the "four kilobytes" line starts the 3D camera
            float smooth = _t >= CueFlat ? 1f : 0f;
            float winSpin = Ramp(CueShading, CueFlat - 0.14f);
            // Once winning, var 2 also gets local time since the winning cue.
            float win = _t >= CueWinning ? 2f : cam;
            Scene(4, win, smooth, winSpin, _t - CueWinning);

            _post.Crt = 0.2f;
            _post.Chroma = 0.3f + 0.5f * _kick;
            // software line: the image pixelates, then comes back sharp
            if (_t >= CueSoftware && _t < CueFour)
            {
                // The software line pixelates in cells of at least 2 px, e.g. about 6.5 px at 720
                // rows.
                _post.Pix = MathF.Max(2, _h / 110f);
            }

            // Separate flashes on the "Four" and "Flat" cues.
            _post.Flash = Pulse(CueFour, 8) * 0.4f + Pulse(CueFlat, 8) * 0.3f;
            if (_t >= CueWinning)
            {
                PartyResults();
            }

            PcLyrics();
        }

        private void PcLyrics()
        {
            if (_black == null)
            {
                return;
            }

            // Only lines tagged "verse3" are drawn, centred at 83% of the height.
            int li = RmSong.LineIndexAt(_t, 0.05f, 0.2f);
            if (li < 0 || RmSong.Lines[li].Section != "verse3")
            {
                return;
            }

            var line = RmSong.Lines[li];
            float size = _h * 0.085f;
            var layout = Layout(line, _black, size, _w * 0.9f, _h * 0.83f, 1.1f, false);
            float capY = _black.CapHeight * size / _black.Em;
            float fade = Ramp(line.End, line.End + 0.2f);
            Vector4[] cols =
            {
                Rgba(0.95f, 0.95f, 0.95f), Rgba(0.35f, 0.8f, 1), Rgba(1, 0.8f, 0.25f),
            };
            for (int i = 0; i < line.Words.Length; i++)
            {
                float age = _t - (line.Words[i].Start - 0.03f);
                if (age < 0)
                {
                    continue;
                }

                (float x, float y, float adv) = layout[i];
                float scale = 0.2f + 0.8f * EaseOut(age / 0.18f); // words land one by one
                var xf = About(new Vector2(x + adv * 0.5f, y - capY * 0.5f), scale, 0);
                float alpha = Sat(age / 0.06f) * (1 - fade);
                bool stamp = age < 0.28f; // a freshly landed word shows as an outline first
                _batch.Text(_black, line.Words[i].Text, x, y, size, xf);
                var ink = cols[i % 3];
                // Mode 1 draws a freshly landed word as outline only, in a bright green stamp
                // colour; afterwards it shows fill in a colour cycling by word index, darkening
                // toward the baseline.
                DrawBatch(_black, new RmTextStyle
                {
                    Color = WithA(stamp ? Rgba(0.3f, 1, 0.6f) : ink, alpha),
                    Color2 = WithA(stamp ? Rgba(0.3f, 1, 0.6f) : ink * 0.7f + new Vector4(0, 0, 0, 0.3f),
                        alpha),
                    Grad = Grad(y - capY, y),
                    Outline = WithA(Black, alpha),
                    OutlineW = stamp ? 1.5f : 3,
                    Mode = stamp ? 1 : 0,
                });
            }
        }

        /// <summary>Classic PC-demo competition results board.</summary>
        private void PartyResults()
        {
            if (_mono == null)
            {
                return;
            }

            // Sized for 32 monospace columns within 60% of the width, in the top-left corner.
            float size = MonoFit(_h * 0.034f, 32, _w * 0.6f);
            float adv = _mono.Advance('0', '\0', size);
            float x0 = _w * 0.05f;
            float y0 = _h * 0.08f;
            float rowH = size * 1.35f;
            // The board's backing fades in over 0.3 s after the winning cue.
            _batch.Rect(x0 - adv, y0 - rowH * 0.3f, x0 + adv * 31, y0 + rowH * 6.3f);
            DrawRects(Rgba(0, 0, 0, 0.65f * Ramp(CueWinning, CueWinning + 0.3f)));
            for (int i = 0; i < Results.Length; i++)
            {
                // Each row starts typing half of 0.88236 s after the previous one, at 0.02 s per
                // character.
                float t0 = CueWinning + i * 0.88236f * 0.5f;
                string shown = Typed(Results[i], _t, t0, 0.02f);
                for (int k = 0; k < shown.Length; k++)
                {
                    _batch.Glyph(_mono, shown[k], x0 + k * adv, y0 + (i + 1) * rowH, size);
                }

                // One draw per row so the winner row gets its gold colour.
                DrawBatch(_mono, RmTextStyle.Solid(
                    i == 2 ? Rgba(1, 0.85f, 0.2f) : Rgba(0.8f, 0.85f, 0.9f)));
            }
        }

        #endregion

        #region Break — raster storm, copper infinite zoom, sine scroller

        /// <summary>
        /// Cycled one word per beat during the raster storm.
        /// </summary>
        private static readonly string[] HitWords =
        {
            "DEMO", "SCENE", "64K", "4K", "COPPER", "BLITTER", "PAULA", "SID", "RASTER", "SYNC",
        };

        /// <summary>
        /// Three phases in double time: an effect storm for the first eight beats, an infinite-zoom
        /// tunnel with the sine scroller until eight beats before the bridge, then kaleidoscope
        /// cuts up to the bridge.
        /// </summary>
        private void Break()
        {
            float bStart = RmSong.Sections[6].Start;
            float bEnd = RmSong.Sections[7].Start;
            // first is the first whole beat at or after the break starts; both phase boundaries
            // are whole beats.
            float first = MathF.Ceiling(RmSong.Beat(bStart));
            // the break runs in double time
            float b1 = BT(first + 8);
            // b2 sits eight beats before the last whole beat at the bridge start.
            float b2 = BT(MathF.Floor(RmSong.Beat(bEnd)) - 8);
            // Half-beat counter for the double-time strobe and effect changes.
            float pulse = _beat * 2;
            _post.Crt = 0.15f;
            if (_t < b1)
            {
                // raster storm: a random effect change every half beat
                int bar = (int)MathF.Floor(pulse);
                // Hash is below 1, so fx is 0–7; each half beat selects one of eight scene setups.
                int fx = (int)(Hash(bar * 1.7f) * 8);
                switch (fx)
                {
                    case 0:
                        Scene(1, 0, 1, 1);
                        break;
                    case 1:
                        Scene(2, 0, 0.6f);
                        break;
                    case 2:
                        Scene(3, 0, 1, 1);
                        break;
                    case 3:
                        Scene(4, 0, 0);
                        break;
                    case 4:
                        Scene(4, 1, 1);
                        break;
                    case 5:
                        Scene(5, 0, _kick);
                        break;
                    case 6:
                        Scene(2, 1, 0.8f);
                        break;
                    default:
                        Scene(4, 2, 1, 0, _t);
                        break;
                }

                // Positive modulo keeps negative counters working: every fourth half beat is
                // inverted.
                _post.Invert = ((bar % 4) + 4) % 4 == 3 ? 1 : 0;
                _post.Glitch = 0.35f;
                _post.Chroma = 1 + 2 * _kick;
                _post.Shake = new Vector2(Hash(bar * 3) - 0.5f, Hash(bar * 5) - 0.5f) * 0.02f * _kick;
                _post.Flash = _kick * 0.25f;
                int wi = (int)MathF.Floor(_beat);
                // Positive modulo picks the word, and the beat phase drives its scale and fade.
                HitWord(HitWords[((wi % HitWords.Length) + HitWords.Length) % HitWords.Length], Frac(_beat),
                    _h * 0.3f);
                return;
            }

            if (_t < b2)
            {
                // infinite-zoom tunnel with a bouncing sine scroller over it
                int sec = (int)MathF.Floor((_beat - first - 8) / 4f);
                // The tunnel variant changes every four beats, cycling through three looks.
                Scene(5, sec % 3, _kick);
                _post.Feedback = 0.82f;
                _post.Zoom = 0.012f + 0.02f * _kick;
                _post.Rot = 0.006f;
                _post.Hue = 0.006f;
                _post.Chroma = 0.8f + 2 * _kick;
                _post.Flash = _kick * 0.12f;
                float ov = _t - b1;
                // The scroller is deferred to the overlay so feedback trails and post effects
                // leave it crisp; ov is captured now because the overlay runs after the section
                // code.
                _overlay = () => SineScroller(ov, b2 - b1);
                return;
            }

            // towards the bridge: kaleidoscope cuts on every beat with a strobe
            int step = (int)MathF.Floor(_beat);
            // Each beat cuts between three scenes in turn.
            switch ((step % 3 + 3) % 3)
            {
                case 0:
                    Scene(5, 2, _kick);
                    break;
                case 1:
                    Scene(2, 2, 1);
                    break;
                default:
                    Scene(4);
                    break;
            }

            // The kaleidoscope uses three to seven mirrored pairs, changing each beat.
            _post.Kaleido = 3 + ((step % 5) + 5) % 5;
            _post.Feedback = 0.3f;
            _post.Zoom = -0.01f;
            _post.Hue = 0.02f;
            _post.Chroma = 1.5f + 2 * _kick;
            _post.Flash = Frac(pulse) < 0.12f ? 0.35f : 0; // strobe
            // Glitch grows to full over the last 1.2 s before the bridge.
            _post.Glitch = 0.2f + 0.8f * Ramp(bEnd - 1.2f, bEnd);
            Title(0.55f + 0.1f * _kick, 0.35f);
            // The break fades to black over the 0.4 s before the bridge starts.
            _post.Fade = Ramp(bEnd - 0.45f, bEnd - 0.05f);
        }

        private void HitWord(string word, float a, float size)
        {
            if (_impact == null)
            {
                return;
            }

            float adv = _impact.Measure(word, size);
            float capY = _impact.CapHeight * size / _impact.Em;
            var c = new Vector2(_w * 0.5f, _h * 0.5f);
            // Shrinks from 1.6× to 1× over the first quarter of the beat.
            float scale = 1.6f - 0.6f * EaseOut(a / 0.25f);
            var xf = About(c, scale, 0);
            // The baseline lies half a cap height below centre, which centres the capitals
            // vertically.
            _batch.Text(_impact, word, c.X - adv * 0.5f, c.Y + capY * 0.5f, size, xf);
            // Fully visible for the first 60% of the beat, then fades out by its end.
            float alpha = 1 - Sat((a - 0.6f) / 0.4f);
            DrawBatch(_impact, new RmTextStyle
            {
                Color = WithA(White, alpha),
                Color2 = WithA(White, alpha),
                Grad = new Vector2(0, 1),
                Outline = WithA(Black, alpha),
                OutlineW = 5,
                Glow = 0.7f * alpha,
                GlowColor = Rgba(1, 0.2f, 0.7f),
            });
        }

        private void SineScroller(float lt, float duration)
        {
            if (_black == null)
            {
                return;
            }

            // C64-style sine scroller with a per-letter rainbow
            string msg = "GREETINGS TO EVERY CODER, PIXEL ARTIST AND TRACKER MUSICIAN WHO EVER STAYED UP UNTIL SUNRISE AT A PARTY  ***  RESPECT TO COPPER, BLITTER, PAULA AND SID  ***  NO CYCLES WERE WASTED  ***  OLA INERCIA 2026!  ***  YES, A MACHINE WROTE THIS SCROLLER - IT LEARNED FROM YOU  ***  HUGS TO JUMALAUTA, SPECKDRUMM, SPACEPIGS AND TPOLM  ***";
            float size = _h * 0.13f;
            float total = _black.Measure(msg, size);
            // Speed is set so the message travels from the right edge until fully off the left
            // within duration seconds, which is held to at least 1.
            float x = _w - lt * (_w + total) / Math.Max(duration, 1);
            var sin = _h * 0.08f;
            Vector4[] cols =
            {
                Rgba(1, 0.25f, 0.3f), Rgba(1, 0.6f, 0.15f), Rgba(1, 0.95f, 0.3f),
                Rgba(0.3f, 1, 0.45f), Rgba(0.3f, 0.7f, 1), Rgba(0.75f, 0.4f, 1),
            };
            // Only on-screen letters are kept, with their x already advanced, so the colour passes
            // below reuse one layout.
            var glyphs = new List<(char c, float x)>();
            foreach (char c in msg)
            {
                float adv = _black.Advance(c, '\0', size);
                if (x > -adv && x < _w)
                {
                    glyphs.Add((c, x));
                }

                x += adv;
            }

            // A batch has one style, so each of the six colours gets its own pass; a letter joins
            // the pass chosen from its position and time, which makes the rainbow bands slide
            // along the text.
            for (int pass = 0; pass < cols.Length; pass++)
            {
                foreach ((char c, float gx) in glyphs)
                {
                    if (((int)MathF.Floor(gx / size * 1.2f + _t * 4) % cols.Length + cols.Length) % cols.Length != pass)
                    {
                        continue;
                    }

                    // Letters ride a sine wave around 80% of the height, with amplitude 8% of the
                    // height.
                    float y = _h * 0.8f + MathF.Sin(gx / _w * 6 + _t * 4.5f) * sin;
                    _batch.Glyph(_black, c, gx, y, size);
                }

                DrawBatch(_black, new RmTextStyle
                {
                    Color = cols[pass],
                    Color2 = cols[pass],
                    Grad = new Vector2(0, 1),
                    Outline = Black,
                    OutlineW = 4,
                });
            }
        }

        #endregion

        #region Bridge — algorithms, code by a machine, smarter now

        /// <summary>
        /// Eight rows of listing, typed and then dropped by AsmListing.
        /// </summary>
        private static readonly string[] Asm =
        {
            "        LDA #$00", "        STA $D020", "        STA $D021", "LOOP    LDA $D012",
            "        CMP #$80", "        BNE LOOP", "        INC $D020", "        JMP LOOP",
        };

        /// <summary>
        /// Scene 6 composites in over five seconds, with its code amount ramping from 0.2 to 1
        /// after the algorithms cue, and an additive scene 2 layer after the code cue. The status
        /// line runs throughout, the listing shows around the assembly cues, and the terminal
        /// lyrics give way to SMARTER / NOW.
        /// </summary>
        private void Bridge()
        {
            var bridgeStart = RmSong.Sections[7].Start;
            float composite = Ramp(bridgeStart, bridgeStart + 5);
            float code = 0.2f + 0.8f * Ramp(CueAlgorithms, CueAlgorithms + 2.7f);
            Scene(6, 0, composite, code);

            if (_t >= CueCode)
            {
                // the generative "machine" layer
                _ctx.PushBlendMode(BlendMode.Additive);
                // A faint base gain, raised by a pulse on each of the two SMARTER / NOW cues.
                Scene(2, 2,
                    gain: 0.08f + 0.25f * Pulse(CueSmarter, 3) + 0.25f * Pulse(CueSmarterNow, 3));
                _ctx.PopBlendMode();
            }

            _post.Crt = 0;
            _post.Chroma = 0.2f + 0.4f * _kick * code;
            int li = RmSong.LastStartedLine(_t, 0.05f);
            // While the "The code" line is current, glitch peaks on each of its words.
            if (li >= 0 && RmSong.Lines[li].Text.StartsWith("The code", StringComparison.Ordinal))
            {
                float pin = 0;
                foreach (var w in RmSong.Lines[li].Words)
                {
                    pin = Math.Max(pin, Pulse(w.Start, 9)); // a glitch hit on every word
                }

                _post.Glitch = pin * 0.5f;
            }

            Hud(bridgeStart);
            // The listing starts typing just after the "way" cue and is gone two seconds after the
            // assembly cue.
            if (_t >= CueWay + 0.1f && _t < CueAssembly + 2)
            {
                AsmListing();
            }

            // The switch happens 0.05 s before the SMARTER cue, so the big word does not overlap
            // the terminal.
            if (_t < CueSmarter - 0.05f)
            {
                TerminalLyrics(bridgeStart);
            }
            else
            {
                SmarterNow();
            }
        }

        /// <summary>Training-run status line: the epoch count climbs while the loss falls.</summary>
        private void Hud(float s0)
        {
            if (_mono == null)
            {
                return;
            }

            // The status line fades in during the second second of the bridge.
            float hudIn = Ramp(s0 + 1, s0 + 2);
            float lt = _t - s0;
            // Epochs climb with the square of elapsed time: 10 s gives 300.
            int epoch = (int)(lt * lt * 3);
            // Loss decays from 2.5 (about 0.2 after 10 s) with small jitter changing 20 times a
            // second.
            float loss = 2.5f * MathF.Exp(-lt * 0.25f) + 0.002f * Hash(MathF.Floor(_t * 20));
            string l = $"RASTER-NET v2   EPOCH {epoch:D5}   LOSS {loss:0.0000}";
            // Sized so the whole line plus two spare columns fits in 90% of the width.
            float size = MonoFit(_h * 0.028f, l.Length + 2, _w * 0.9f);
            float adv = _mono.Advance('0', '\0', size);
            for (int i = 0; i < l.Length; i++)
            {
                _batch.Glyph(_mono, l[i], _w * 0.05f + i * adv, _h * 0.07f, size);
            }

            DrawBatch(_mono, RmTextStyle.Solid(Rgba(0.4f, 0.9f, 1, 0.75f * hudIn)));
        }

        /// <summary>Pretend machine code that types in, then tumbles off the screen.</summary>
        private void AsmListing()
        {
            if (_mono == null)
            {
                return;
            }

            // Sized for 18 columns in 30% of the width, placed right of centre.
            float size = MonoFit(_h * 0.034f, 18, _w * 0.3f);
            float adv = _mono.Advance('0', '\0', size);
            float x0 = _w * 0.66f;
            float y0 = _h * 0.2f;
            float rowH = size * 1.3f;
            for (int i = 0; i < Asm.Length; i++)
            {
                // Each row starts typing 0.18 s after the previous one, at 0.015 s per character.
                string shown = Typed(Asm[i], _t, CueWay + 0.1f + i * 0.18f, 0.015f);
                float age = _t - (CueAssembly + i * 0.11f);
                // Rows fall one by one from the assembly cue, 0.11 s apart, with constant
                // acceleration: 0.35 of the height after half a second.
                float drop = age > 0 ? 1.4f * _h * age * age : 0;
                float rot = age > 0 ? age * (Hash(i) - 0.5f) * 2 : 0; // the runaway listing veers off
                float fade = 1 - Sat(age / 1.1f);
                // Each row turns about its own point, eight columns in, while dropping, and fades
                // out over 1.1 s.
                var xf = About(new Vector2(x0 + adv * 8, y0 + i * rowH), 1, rot, new Vector2(0, drop));
                for (int k = 0; k < shown.Length; k++)
                {
                    _batch.Glyph(_mono, shown[k], x0 + k * adv, y0 + (i + 1) * rowH, size, xf);
                }

                DrawBatch(_mono, RmTextStyle.Solid(WithA(C64(14) * 1.4f, fade)));
            }
        }

        /// <summary>Karaoke lyric terminal near the bottom; the line being read is the brightest.</summary>
        private void TerminalLyrics(float from)
        {
            if (_mono == null)
            {
                return;
            }

            // Up to five lines, newest at the bottom, stopping at the first line that began before
            // the bridge.
            int last = RmSong.LastStartedLine(_t, 0.05f);
            float size = MonoFit(_h * 0.045f, 36, _w * 0.9f);
            float adv = _mono.Advance('0', '\0', size);
            float x0 = _w * 0.06f;
            float yLast = _h * 0.88f;
            float rowH = size * 1.45f;
            for (int k = 0, li = last; li >= 0 && k < 5; k++, li--)
            {
                var line = RmSong.Lines[li];
                if (line.Start < from - 0.1f)
                {
                    break;
                }

                float y = yLast - k * rowH;
                // Older lines dim step by step: 1, 0.55, 0.45, 0.35, 0.25.
                float fade = k == 0 ? 1f : 0.65f - k * 0.1f;

                // prompt
                _batch.Glyph(_mono, '>', x0, y, size);
                // The prompt is drawn and flushed first, in green.
                DrawBatch(_mono, RmTextStyle.Solid(Rgba(0.3f, 1, 0.5f, fade)));

                // the line, character by character
                var filled = new List<(char c, float x)>();
                var scramb = new List<(char c, float x)>();
                // Text starts at column 2; each word then takes its length plus one space.
                int col = 2;
                foreach (var w in line.Words)
                {
                    string s = w.Text.ToLowerInvariant();
                    for (int i = 0; i < s.Length; i++)
                    {
                        // Characters reveal 0.03 s apart, from 0.03 s before the word's start.
                        float t = w.Start - 0.03f + i * 0.03f;
                        if (_t < t)
                        {
                            break;
                        }

                        float x = x0 + (col + i) * adv;
                        // For its first 0.15 s each revealed character shows a random printable
                        // symbol (codes 33–122) instead.
                        if (_t < t + 0.15f)
                        {
                            scramb.Add((
                                (char)(33 + (int)(Hash(MathF.Floor(_t * 40) + i * 3.7f + li) * 90)),
                                x));
                        }
                        else
                        {
                            filled.Add((s[i], x));
                        }
                    }

                    col += s.Length + 1;
                }

                foreach ((char c, float x) in filled)
                {
                    _batch.Glyph(_mono, c, x, y, size);
                }

                // Settled characters and scrambled ones are drawn as separate batches so they can
                // take different colours.
                DrawBatch(_mono, RmTextStyle.Solid(Rgba(0.8f, 0.95f, 1, fade)));
                foreach ((char c, float x) in scramb)
                {
                    _batch.Glyph(_mono, c, x, y, size);
                }

                DrawBatch(_mono, RmTextStyle.Solid(Rgba(0.3f, 1, 0.5f, fade)));
                if (k == 0 && Frac(_t * 2.5f) < 0.6f)
                {
                    // The cursor sits after the revealed characters plus one space per started
                    // word beyond the first.
                    float cx = x0 + (2 + filled.Count + scramb.Count +
                                     line.Words.Count(w => _t >= w.Start) - 1) * adv;
                    _batch.Rect(cx, y - size * 0.7f, cx + adv * 0.9f, y + size * 0.15f);
                    DrawRects(Rgba(0.3f, 1, 0.5f, 0.9f));
                }
            }
        }

        /// <summary>SMARTER / NOW: each word punches in on its vocal with a chromatic split.</summary>
        private void SmarterNow()
        {
            if (_impact == null)
            {
                return;
            }

            float size = _h * 0.22f;
            float capY = _impact.CapHeight * size / _impact.Em;
            (string s, float at)[] pings = { ("SMARTER", CueSmarter), ("NOW", CueSmarterNow) };
            for (int i = 0; i < pings.Length; i++)
            {
                // Each word appears 0.03 s before its cue.
                float lt = _t - pings[i].at + 0.03f;
                if (lt < 0)
                {
                    continue;
                }

                // Random letters for the first 0.12 s.
                string s = lt < 0.12f ? Scramble(pings[i].s, i) : pings[i].s;
                // Width is measured on the real word so the scrambled text stays centred in the
                // same place.
                float w = _impact.Measure(pings[i].s, size);
                // SMARTER sits just above centre and NOW one cap height lower.
                float y = _h * 0.5f + (i == 0 ? -capY * 0.15f : capY * 1.15f);
                // Scale punches from 1.8× back to 1× with rate 10.
                var xf = About(new Vector2(_w * 0.5f, y - capY * 0.5f), 1 + 0.8f * MathF.Exp(-lt * 10), 0);
                // The split offset starts at five times its base and decays with rate 5.
                float ex = _h * 0.008f * (1 + 4 * MathF.Exp(-lt * 5));
                _ctx.PushBlendMode(BlendMode.Additive);
                _batch.Text(_impact, s, _w * 0.5f - w * 0.5f, y, size, xf * Matrix3x2.CreateTranslation(-ex, 0));
                DrawBatch(_impact, RmTextStyle.Solid(Rgba(1, 0.1f, 0.5f, 0.8f)));
                _batch.Text(_impact, s, _w * 0.5f - w * 0.5f, y, size, xf * Matrix3x2.CreateTranslation(ex, 0));
                DrawBatch(_impact, RmTextStyle.Solid(Rgba(0.1f, 0.8f, 1, 0.8f)));
                _ctx.PopBlendMode();
                _batch.Text(_impact, s, _w * 0.5f - w * 0.5f, y, size, xf);
                DrawBatch(_impact, new RmTextStyle
                {
                    Color = White, Color2 = Rgba(0.7f, 0.95f, 1, 1), Grad = Grad(y - capY, y),
                    Outline = Black, OutlineW = 4, Glow = 0.6f, GlowColor = Rgba(0.2f, 0.8f, 1, 1),
                });
            }

            // Glitch is set after the words so it includes both cue pulses.
            _post.Glitch = 0.25f + 0.5f * Pulse(CueSmarter, 4) + 0.5f * Pulse(CueSmarterNow, 4);
            _post.Chroma = 1.5f;
        }

        #endregion

        #region Outro — dripping out of the tunnel, a full PC again, power off

        /// <summary>
        /// Twelve scene setups laid out as a 4×3 grid, read row by row.
        /// </summary>
        private static readonly (int id, float var, float a, float a2)[] Tiles =
        {
            (0, 0, 1, 0), (1, 0, 1, 0), (2, 0, 0.6f, 0), (3, 0, 1, 1),
            (4, 0, 0, 0), (4, 1, 1, 0), (5, 0, 0, 0), (2, 1, 0.5f, 0),
            (4, 2, 1, 0), (5, 1, 0, 0), (6, 0, 1, 1), (2, 2, 0.5f, 0),
        };

        /// <summary>
        /// Three phases: the tiled grid until the "An" cue, a full scene 6 until the "Now back"
        /// cue, then scene 7 easing back toward the boot screen.
        /// </summary>
        private void Outro()
        {
            float oStart = RmSong.Sections[9].Start;

            if (_t < CueAnAI)
            {
                // out of the zoom: the tiling un-zooms and rejoins normal scale
                float to = 1.12f - 0.12f * EaseOut((_t - oStart) / 7.5f);
                // The grid starts 12% larger than 94% of the frame and eases down to that size
                // over 7.5 s.
                float W = _w * 0.94f * to;
                float H = _h * 0.94f * to;
                float ox = (_w - W) * 0.5f;
                float oy = (_h - H) * 0.5f;
                float gap = _h * 0.012f;
                float w = W / 4;
                float h = H / 3;
                for (int i = 0; i < Tiles.Length; i++)
                {
                    // Tiles appear one after another, a quarter of 0.88236 s apart; a skipped tile
                    // leaves its slot empty.
                    if (_t < oStart + i * 0.88236f * 0.25f)
                    {
                        continue;
                    }

                    var (id, var, a, a2) = Tiles[i];
                    // Column is i % 4 and row i / 4, each cell inset by gap on every side.
                    var rect = new Vector4(ox + (i % 4) * w + gap, oy + (i / 4) * h + gap, w - 2 * gap,
                        h - 2 * gap);
                    // Each tile gets its own resolution and a time 30 s behind the previous tile,
                    // so equal scenes do not move in sync.
                    Scene(id, var, a, a2, _t, rect, res: new Vector2(rect.Z, rect.W), time: _t - 30 * i);
                }

                _post.Crt = 0.1f;
                // The whitening rises from the "Was" cue, then falls in the last 0.6 s before "An"
                // while the frame fades out.
                _post.Light = Ramp(CueWas, CueAnAI - 0.8f) * (1 - Ramp(CueAnAI - 0.6f, CueAnAI));
                _post.Fade = Ramp(CueAnAI - 0.6f, CueAnAI - 0.1f);
            }
            else if (_t < CueNowBack)
            {
                Scene(6, 0, 1, 0.6f);
                _post.Crt = 0.2f;
                // Fades in from black over the first half second of this phase.
                _post.Fade = 1 - Ramp(CueAnAI - 0.1f, CueAnAI + 0.4f);
            }
            else
            {
                // normal again: the C64 loads back, tweak by tweak, then beeps out
                float bright = 1 - 0.55f * Ramp(CueBack, CueBeeps - 0.2f);
                // Brightness falls to 45% and the zoom value from 6 to 2 between the "Back" cue
                // and just before "beeps".
                float zoom = 6 - 4 * Ramp(CueBack, CueBeeps - 0.2f);
                // doneK rises over 0.57 s after "beeps", taking over var and zeroing the
                // brightness amount.
                float doneK = Ramp(CueBeeps, CueBeeps + 0.57f);
                Scene(7, doneK, bright * (1 - doneK), zoom);
                _post.Crt = 0.5f + 0.4f * Ramp(CueNowBack, CueBeeps);
                // The fade reaches black when the tail section begins.
                _post.Fade = Ramp(CueBeeps + 0.52f, RmSong.Sections[10].Start);
            }

            _post.Chroma = 0.3f;
            OutroLyrics();
        }

        /// <summary>Closing lyrics: each word settles into place; the last line is thrown into the screen.</summary>
        private void OutroLyrics()
        {
            if (_black == null)
            {
                return;
            }

            // Only lines tagged "outro" are drawn; lines from the "Now back" cue on sit higher, at
            // 22% of the height, in green.
            int li = RmSong.LineIndexAt(_t, 0.05f, 0.3f);
            if (li < 0 || RmSong.Lines[li].Section != "outro")
            {
                return;
            }

            var line = RmSong.Lines[li];
            float size = _h * 0.1f;
            bool ai = line.Start >= CueNowBack - 0.05f;
            var layout = Layout(line, _black, size, _w * 0.86f, ai ? _h * 0.22f : _h * 0.5f, 1.15f, false);
            float capY = _black.CapHeight * size / _black.Em;
            float fade = Ramp(line.End, line.End + 0.3f);
            bool last = li == RmSong.Lines.Length - 1;
            // Only the final song line is thrown: from 0.12 s after the "beeps" cue it takes 0.5
            // s, eased.
            float thrown = last ? EaseOut((_t - (CueBeeps + 0.12f)) / 0.5f) : 0;
            var c = new Vector2(_w * 0.5f, _h * 0.5f);
            for (int i = 0; i < line.Words.Length; i++)
            {
                float age = _t - (line.Words[i].Start - 0.05f);
                if (age < 0)
                {
                    continue;
                }

                (float x, float y, float adv) = layout[i];
                // Each word settles from 3% of the height below its slot.
                float land = _h * 0.03f * MathF.Exp(-age * 4);
                // Normal lines fade after they end; the final line instead fades during the last
                // 30% of its throw.
                float alpha = Sat(age / 0.35f) * (last ? 1 - Sat((thrown - 0.7f) / 0.3f) : 1 - fade);
                var vc = new Vector2(x + adv * 0.5f, y - capY * 0.5f);
                // the finishing line gets thrown at the screen as it goes
                var xf = Matrix3x2.CreateTranslation(0, land);
                // Words collapse toward their own centre while that centre slides to the screen
                // centre, reaching size zero at the end of the throw.
                if (thrown > 0)
                {
                    xf *= Matrix3x2.CreateTranslation(-vc) * Matrix3x2.CreateScale(1 - thrown) *
                          Matrix3x2.CreateTranslation(Vector2.Lerp(vc, c, thrown));
                }

                _batch.Text(_black, line.Words[i].Text, x, y, size, xf);
                var ink = ai ? Rgba(0.6f, 1, 0.7f) : White;
                // The edge softness starts at 0.2 and sharpens within a fraction of a second.
                DrawBatch(_black, new RmTextStyle
                {
                    Color = WithA(ink, alpha),
                    Color2 = WithA(ink, alpha),
                    Grad = new Vector2(0, 1),
                    Outline = WithA(Black, alpha * 0.8f),
                    OutlineW = 3f,
                    Soft = 0.2f * MathF.Exp(-age * 5),
                    Glow = (ai ? 0.35f : 0.9f) * alpha,
                    GlowColor = ai ? Rgba(0.2f, 1, 0.4f) : Rgba(0, 0, 0.05f, 0.85f),
                });
            }
        }

        #endregion

        #region Tail — the screen collapses like a CRT losing sync, and powers off

        /// <summary>
        /// Opens like a CRT turning on, lists a short program on the boot screen, then collapses
        /// and fades out before the clamped end time.
        /// </summary>
        private void Tail()
        {
            float tStart = RmSong.Sections[10].Start;
            Scene(0);
            _post.Crt = 0.5f;
            _post.Chroma = 0.3f;
            // u_off falls from 1 to 0 in the first 0.35 s of the section, then rises again from
            // 175.3 s to 176.3 s; the fade finishes at 176.6 s.
            _post.Off = MathF.Max(1 - Ramp(tStart, tStart + 0.35f), Ramp(175.3f, 176.3f));
            _post.Fade = Ramp(176.3f, 176.6f);

            if (_mono == null)
            {
                return;
            }

            BootHeader();
            // "LIST" types from 0.9 s into the section at 0.12 s per character.
            string typing = Typed("LIST", _t, tStart + 0.9f, 0.12f);
            BootText(6, 0, typing);
            int crow = 6;
            int ccol = typing.Length;
            string[] code =
            {
                "10 REM RASTER MAGIC", "20 REM BY FIRE WITHOUT FLAMES", "30 REM VISUALS: CODED BY A MACHINE",
                "40 REM TRICKS: FROM EVERY SCENER EVER", "50 REM THANKS FOR WATCHING", "60 GOTO 10",
            };
            float codeAt = tStart + 1.8f;
            float collapse = 0.4f;
            // Lines are spread so the listing ends by 173.3 s minus the collapse gap, at most 0.9
            // s apart. If the section started at 168, codeAt would be 169.8 and each step (172.9 -
            // 169.8) / 6 ≈ 0.52 s.
            float step = Math.Min(0.9f, (173.3f - collapse - codeAt) / code.Length);
            for (int i = 0; i < code.Length; i++)
            {
                if (_t < codeAt + i * step)
                {
                    break;
                }

                BootText(8 + i, 0, code[i]);
                crow = 9 + i;
                ccol = 0;
            }

            // READY appears one collapse gap after the last line; in that example, at 173.3 s.
            if (_t >= codeAt + code.Length * step + collapse)
            {
                BootText(9 + code.Length, 0, "READY.");
                crow = 10 + code.Length;
                ccol = 0;
            }

            // Text is flushed before the cursor rectangle, which needs a different draw mode.
            DrawBatch(_mono, RmTextStyle.Solid(BootInk));
            BootCursor(crow, ccol);
            DrawRects(BootInk);
        }

        #endregion
    }
}
