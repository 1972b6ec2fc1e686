/*
 * Holds the GLSL fragment-shader bodies for the visual scenes, one raw string per scene, in an
 * array whose position is the scene index. Each body defines main() and writes fragColor. Many
 * also define local helper functions that main() calls. They call helpers such as UV(), P(), C64,
 * cosPal, hsv, rot, hash1, hash2, sdBox and innerScreen, and read uniforms such as u_t, u_beat,
 * u_kick, u_amt, u_amt2, u_var, u_lt and u_res. These must be declared alongside a body for it to
 * compile as GLSL. Within a scene, u_var picks a sub-variant, while u_amt and u_amt2 blend extra
 * layers in or out.
 */
using System.Runtime.CompilerServices;

namespace Vibe.Scripts;

/// <summary>
/// Static holder with a single member, the scene table, so there is nothing to construct or
/// initialise.
/// </summary>
public static class RmShaders
{
    /// <summary>
    /// The array index is the scene number given in each leading comment, 0 to 7. Reordering the
    /// entries renumbers the scenes. readonly fixes only the array reference, so elements can still
    /// be replaced at run time. Worked values: in copper bars, n = 3 + floor(u_amt * 6), so u_amt
    /// 0.5 draws 6 bars and u_amt 1 draws 9, which matches the 9-entry loop and colour table. In
    /// the ball scene, ph = fract(u_beat) gives by = -0.17 at ph 0 and a peak of 0.15 at ph 0.5. In
    /// stargate, mod(idx, 3) cycles each frame through square, circle and triangle outlines.
    /// </summary>
    public static readonly string[] Scenes =
    [
        // 0 border flash
        """
        void main() {
            vec2 uv = UV();
            vec3 border = mix(C64[14], loadStripes(uv), u_amt);
            border = mix(border, vec3(0.0), u_amt2);
            vec3 inner = u_var < 0.5 ? C64[6] : (u_var < 1.5 ? vec3(0.0) : loadStripes(uv));
            fragColor = vec4(innerScreen(uv) ? inner : border, 1.0);
        }
        """,
        // 1 copper bars
        """
        vec3 bars(vec2 uv) {
            vec3 col = vec3(0.0);
            float n = 3.0 + floor(u_amt * 6.0);
            for (int i = 0; i < 9; i++) {
                float fi = float(i);
                if (fi >= n) break;
                float cy = 0.5 + 0.33 * sin(u_t * 1.6 + fi * 0.62) * cos(u_t * 0.37 + fi * 0.2);
                float hh = 0.03 + 0.012 * u_kick;
                float d = abs(uv.y - cy) / hh;
                if (d < 1.0) {
                    int ci[9] = int[9](2, 10, 7, 13, 3, 14, 4, 8, 1);
                    vec3 base = C64[ci[i]] * 1.25 + 0.08;
                    float sh = 1.0 - d * d;
                    col = base * (0.25 + 0.95 * sh) + pow(sh, 12.0) * 0.6;
                }
            }
            return col;
        }
        void main() {
            vec2 uv = UV();
            vec2 p = P();
            vec3 col = vec3(0.0);
            // starfield
            for (int l = 0; l < 3; l++) {
                float fl = float(l) + 1.0;
                vec2 sp = vec2(p.x * 40.0 / fl + u_t * 6.0 * fl, p.y * 40.0 / fl);
                vec2 cell = floor(sp);
                float h = hash2(cell + fl * 17.0);
                vec2 f = fract(sp) - 0.5;
                if (h > 0.93) col += vec3(0.4 + 0.3 * fl) * smoothstep(0.12, 0.0, length(f * vec2(0.6, 1.0)));
            }
            // checker floor
            if (uv.y < 0.3) {
                float z = 0.6 / (0.31 - uv.y);
                vec2 fp = vec2(p.x * z, z + u_t * 3.0);
                float ch = mod(floor(fp.x * 1.5) + floor(fp.y), 2.0);
                vec3 fc = mix(C64[6], C64[14], ch) * clamp(1.0 - z * 0.05, 0.0, 1.0);
                col = mix(col, fc, 0.85);
            }
            vec3 b = bars(uv);
            col = length(b) > 0.0 ? b : col;
            // border raster: per-scanline colour cycling
            float line = floor(uv.y * REF_H / 3.0);
            int bi = int(mod(line * 0.25 - u_t * 12.0, 16.0));
            vec3 border = mix(C64[14], C64[bi] * (0.7 + 0.5 * u_kick), clamp(u_amt * 1.5, 0.0, 1.0));
            bool inside = innerScreen(uv) || u_amt2 > 0.5;
            fragColor = vec4(inside ? col : border, 1.0);
        }
        """,
        // 2 plasma
        """
        void main() {
            vec2 p = P() * 3.2;
            float t = u_t;
            float v = sin(p.x * 1.3 + t * 1.1) + sin(p.y * 1.7 - t * 0.9)
                    + sin((p.x + p.y) * 1.1 + t * 1.3)
                    + sin(length(p + vec2(sin(t * 0.5), cos(t * 0.7)) * 1.5) * 2.5 - t * 2.0);
            v = v * 0.25 + u_kick * 0.15;
            vec3 col;
            if (u_var < 0.5) {
                float q = floor((v * 0.5 + 0.5) * 8.0 + t * 2.0);
                int idx[8] = int[8](6, 14, 3, 1, 7, 10, 2, 4);
                col = C64[idx[int(mod(q, 8.0))]];
            } else if (u_var < 1.5) {
                col = cosPal(v + t * 0.1, vec3(0.5, 0.35, 0.45), vec3(0.5, 0.35, 0.4), vec3(1.0, 1.0, 1.0), vec3(0.0, 0.15, 0.35));
                col *= 0.85 + 0.15 * sin(UV().y * u_res.y * 0.5);
            } else {
                col = hsv(fract(v * 0.6 + t * 0.07), 0.85, 1.0);
                col = mix(col * col, col, 0.4 + 0.6 * u_kick);
            }
            // sweeping raster lines over the plasma
            float sweep = 0.0;
            for (int i = 0; i < 4; i++) {
                float fi = float(i);
                float cy = 0.5 + 0.45 * sin(t * 2.3 + fi * 1.7);
                sweep += smoothstep(0.03, 0.0, abs(UV().y - cy));
            }
            col = mix(col, vec3(1.0), clamp(sweep, 0.0, 1.0) * u_amt * 0.7);
            // kick rays
            float a = atan(p.y, p.x);
            col += u_kick * 0.25 * pow(max(sin(a * 8.0 + t * 3.0), 0.0), 8.0) * smoothstep(0.0, 2.0, length(p));
            fragColor = vec4(col, 1.0);
        }
        """,
        // 3 bouncing ball (checkerboard red/white ball + floor)
        """
        void main() {
            vec2 uv = UV();
            vec2 p = P();
            float asp = u_res.x / u_res.y;
            // wall
            vec3 col = vec3(0.67);
            vec2 g = vec2(p.x, p.y + 0.12) * 9.0;
            float grid = max(smoothstep(0.08, 0.0, abs(fract(g.x) - 0.5) - 0.42), smoothstep(0.08, 0.0, abs(fract(g.y) - 0.5) - 0.42));
            // copper bands
            float band = floor(uv.y * 40.0);
            vec3 copper = cosPal(band / 40.0 + u_t * 0.15, vec3(0.5), vec3(0.5), vec3(1.0), vec3(0.0, 0.33, 0.67));
            col = mix(col, copper * 0.9, u_amt);
            col = mix(col, vec3(0.55, 0.15, 0.6), grid * (1.0 - u_amt * 0.6));
            // floor
            if (p.y < -0.32) {
                float z = 0.35 / (-0.3 - p.y);
                vec2 fp = vec2(p.x * z, z);
                float fg = max(smoothstep(0.06, 0.0, abs(fract(fp.x * 2.0) - 0.5) - 0.44), smoothstep(0.06, 0.0, abs(fract(fp.y * 2.0 + u_t * 0.0) - 0.5) - 0.44));
                col = mix(vec3(0.6), vec3(0.55, 0.15, 0.6), fg) * clamp(1.4 - z * 0.12, 0.3, 1.0);
            }
            // ball: bounce once per beat, drift sideways
            float bx = (abs(fract(u_t * 0.09) * 2.0 - 1.0) * 2.0 - 1.0) * (asp * 0.5 - 0.3);
            float ph = fract(u_beat);
            float by = -0.17 + 0.32 * (1.0 - pow(2.0 * ph - 1.0, 2.0));
            float r = 0.2;
            vec2 c = vec2(bx, by);
            // shadow on the wall
            float sd = length((p - c - vec2(0.07, -0.04)) * vec2(1.0, 1.0)) - r;
            col *= 1.0 - 0.45 * smoothstep(0.01, -0.01, sd);
            vec2 d = (p - c) / r;
            float rr = dot(d, d);
            if (rr < 1.0) {
                vec3 n = vec3(d, sqrt(1.0 - rr));
                vec3 q = n;
                q.xy = rot(0.3) * q.xy;
                float lon = atan(q.x, q.z) + u_t * 2.4;
                float lat = asin(clamp(q.y, -1.0, 1.0));
                float chk = mod(floor(lon / (PI / 8.0)) + floor(lat / (PI / 8.0)), 2.0);
                vec3 bc = mix(vec3(0.85, 0.05, 0.05), vec3(1.0), chk);
                float lam = max(dot(n, normalize(vec3(-0.4, 0.5, 0.8))), 0.0);
                col = bc * (0.35 + 0.75 * lam) + pow(lam, 30.0) * 0.5;
            }
            // tracker VU columns
            if (u_amt2 > 0.0) {
                for (int i = 0; i < 4; i++) {
                    float fi = float(i);
                    float x0 = -asp * 0.5 + 0.04 + fi * 0.05;
                    float lvl = (0.25 + 0.6 * hash1(floor(u_beat * 4.0) + fi * 13.0)) * exp(-fract(u_beat * 2.0 + fi * 0.25) * 2.0) * u_amt2;
                    if (abs(p.x - x0) < 0.018 && p.y > -0.48 && p.y < -0.48 + lvl * 0.9) {
                        float seg = step(0.3, fract((p.y + 0.48) * 40.0));
                        col = mix(col, mix(vec3(0.1, 0.9, 0.2), vec3(1.0, 0.2, 0.1), (p.y + 0.48) / 0.8), seg);
                    }
                }
            }
            fragColor = vec4(col, 1.0);
        }
        """,
        // 4 tunnel / 3d cubes
        """
        vec3 tunnel(vec2 p) {
            float a = atan(p.y, p.x) / PI;
            float r = length(p);
            vec2 t = vec2(a * 2.0 + u_t * 0.25, 0.4 / r + u_t * 1.8);
            int x = int(floor(t.x * 64.0)) & 255;
            int y = int(floor(t.y * 64.0)) & 255;
            float xr = float(x ^ y) / 255.0;
            vec3 col = cosPal(xr + u_t * 0.05, vec3(0.5), vec3(0.5), vec3(1.0), vec3(0.0, 0.1, 0.2));
            return col * clamp(r * 2.2, 0.0, 1.0);
        }
        float mapCubes(vec3 p, out vec3 lp, out vec3 cell) {
            cell = floor((p + 2.0) / 4.0);
            vec3 q = mod(p + 2.0, 4.0) - 2.0;
            float h = hash2(cell.xy + cell.z * 7.0);
            q.xz = rot(u_t * (0.6 + h) + h * 6.0) * q.xz;
            q.xy = rot(u_t * 0.8 + h * 3.0) * q.xy;
            lp = q;
            return sdBox(q, vec3(0.75));
        }
        vec3 cubes(vec2 p, vec2 uv) {
            vec3 ro = vec3(2.0, 2.0, u_t * 3.0);
            vec3 rd = normalize(vec3(p, 1.3));
            rd.xy = rot(u_t * 0.2) * rd.xy;
            float t = 0.0;
            vec3 lp, cell;
            float d = 1.0;
            for (int i = 0; i < 80; i++) {
                d = mapCubes(ro + rd * t, lp, cell);
                if (d < 0.002 || t > 40.0) break;
                t += d * 0.9;
            }
            vec3 bg = mix(vec3(0.02, 0.02, 0.06), vec3(0.1, 0.05, 0.2), uv.y);
            if (t > 40.0) return bg;
            vec3 a = abs(lp);
            // face normal in local space -> flat colour per face
            vec3 fn = step(a.yzx, a) * step(a.zxy, a);
            float shade = dot(fn, vec3(1.0, 0.75, 0.5));
            float hue = hash2(cell.xy + cell.z * 3.1);
            vec3 solid = hsv(hue, 0.65, 1.0) * shade;
            // wireframe: near two faces at once
            vec3 e = smoothstep(0.69, 0.74, a);
            float edge = clamp(e.x * e.y + e.y * e.z + e.z * e.x, 0.0, 1.0);
            vec3 wire = mix(bg, vec3(0.3, 1.0, 0.6), edge);
            float reveal = step(1.0 - u_amt2, uv.y);
            vec3 col = mix(wire, solid, max(u_amt, reveal));
            float fog = exp(-t * 0.06);
            return mix(bg, col, fog);
        }
        void main() {
            vec2 uv = UV();
            vec2 p = P();
            vec3 col = u_var < 0.5 ? tunnel(p) : cubes(p, uv);
            if (u_var > 1.5) {
                // party lasers
                for (int i = 0; i < 6; i++) {
                    float fi = float(i);
                    vec2 o = vec2((fi - 2.5) * 0.35, 0.55);
                    float ang = sin(u_lt * (1.3 + fi * 0.2) + fi) * 0.8 - PI * 0.5;
                    vec2 dir = vec2(cos(ang), sin(ang));
                    vec2 v = p - o;
                    float along = dot(v, dir);
                    float dist = abs(v.x * dir.y - v.y * dir.x);
                    col += hsv(fi / 6.0 + u_t * 0.1, 0.8, 1.0) * smoothstep(0.012, 0.0, dist) * step(0.0, along) * (0.6 + u_kick);
                }
            }
            fragColor = vec4(col, 1.0);
        }
        """,
        // 5 stargate
        """
        float sdFrame(vec2 p, float r, float w, float kind) {
            vec2 q = abs(p);
            float d = kind < 0.5 ? max(q.x, q.y) - r : (kind < 1.5 ? length(p) - r : max(q.x * 0.866 + p.y * 0.5, -p.y) - r * 0.5);
            return abs(d) - w;
        }
        void main() {
            vec2 p = P() * (1.0 - 0.18 * u_amt);
            vec3 col = vec3(0.0);
            float travel = u_t * 5.0 + u_beat * 1.5;
            for (int i = 0; i < 28; i++) {
                float z = float(i) + 1.0 - fract(travel);
                float idx = float(i) + floor(travel);
                vec2 q = p * z * 0.42;
                q += vec2(sin(idx * 0.21 + u_t * 0.7), cos(idx * 0.17 + u_t * 0.5)) * 0.35;
                q = rot(idx * 0.18 + u_t * 0.6) * q;
                float kind = mod(idx, 3.0);
                float d = sdFrame(q, 1.0, 0.015, kind);
                vec3 c = u_var < 0.5 ? hsv(fract(idx * 0.045 + u_t * 0.05), 0.8, 1.0)
                       : (u_var < 1.5 ? cosPal(idx * 0.05, vec3(0.6, 0.3, 0.1), vec3(0.5, 0.4, 0.2), vec3(1.0), vec3(0.0, 0.1, 0.2))
                       : cosPal(idx * 0.05 + u_t * 0.05, vec3(0.3, 0.5, 0.6), vec3(0.4, 0.4, 0.5), vec3(1.0), vec3(0.5, 0.3, 0.1)));
                float fade = smoothstep(28.0, 6.0, z) * smoothstep(0.0, 1.2, z);
                float line = smoothstep(0.02 * z, 0.0, d) + exp(-max(d, 0.0) * 18.0) * 0.25;
                col += c * line * fade * (0.55 + 0.9 * u_kick);
            }
            col += hsv(fract(u_t * 0.05 + u_var * 0.3), 0.6, 1.0) * 0.05 / (length(p) + 0.08);
            fragColor = vec4(col, 1.0);
        }
        """,
        // 6 neural net
        """
        float nodeY(int layer, int i, int n) { return (float(i) - float(n - 1) * 0.5) * 0.11 + 0.02 * sin(u_t * 0.7 + float(layer * 3 + i)); }
        float segDist(vec2 p, vec2 a, vec2 b, out float h) {
            vec2 pa = p - a, ba = b - a;
            h = clamp(dot(pa, ba) / dot(ba, ba), 0.0, 1.0);
            return length(pa - ba * h);
        }
        void main() {
            vec2 uv = UV();
            vec2 p = P();
            float asp = u_res.x / u_res.y;
            vec3 col = u_var > 0.5 ? vec3(0.0) : vec3(0.01, 0.015, 0.03);
            if (u_var < 0.5) {
                vec2 g = p * 24.0;
                float gl = max(smoothstep(0.05, 0.0, abs(fract(g.x) - 0.5) - 0.45), smoothstep(0.05, 0.0, abs(fract(g.y) - 0.5) - 0.45));
                col += vec3(0.02, 0.05, 0.08) * gl;
            }
            int ns[6] = int[6](4, 7, 9, 9, 7, 3);
            float span = min(asp * 0.8, 1.25);
            float visL = u_amt * 6.0;
            for (int l = 0; l < 6; l++) {
                if (float(l) > visL) break;
                float lx = -span * 0.5 + span * float(l) / 5.0;
                float lfade = clamp(visL - float(l), 0.0, 1.0);
                if (l < 5 && float(l + 1) <= visL + 1.0) {
                    float nx = -span * 0.5 + span * float(l + 1) / 5.0;
                    if (abs(p.x - (lx + nx) * 0.5) < (nx - lx) * 0.5 + 0.01) {
                        for (int i = 0; i < 9; i++) {
                            if (i >= ns[l]) break;
                            vec2 a = vec2(lx, nodeY(l, i, ns[l]));
                            for (int j = 0; j < 9; j++) {
                                if (j >= ns[l + 1]) break;
                                vec2 b = vec2(nx, nodeY(l + 1, j, ns[l + 1]));
                                float h;
                                float d = segDist(p, a, b, h);
                                if (d < 0.02) {
                                    float w = hash2(vec2(float(l * 16 + i), float(j)) + floor(u_t * 0.5 + u_amt2 * 4.0) * 0.37);
                                    float line = smoothstep(0.004, 0.0, d) * (0.06 + 0.25 * w * w);
                                    float pulse = fract(u_t * (0.4 + w) + w * 7.0);
                                    float dot_ = smoothstep(0.012, 0.0, length(p - mix(a, b, pulse))) * step(0.55, w) * u_amt2;
                                    vec3 lc = mix(vec3(0.2, 0.6, 1.0), vec3(1.0, 0.3, 0.8), w);
                                    col += (lc * line + vec3(0.8, 1.0, 1.0) * dot_ * 1.5) * min(lfade, clamp(visL - float(l) - 1.0, 0.0, 1.0) + 0.0001);
                                }
                            }
                        }
                    }
                }
                for (int i = 0; i < 9; i++) {
                    if (i >= ns[l]) break;
                    vec2 c = vec2(lx, nodeY(l, i, ns[l]));
                    float r = length(p - c);
                    float act = 0.5 + 0.5 * sin(u_t * 3.0 + float(l * 5 + i) * 1.7);
                    act = mix(0.3, act, u_amt2) + u_kick * 0.4 * u_amt2;
                    col += vec3(0.5, 0.9, 1.0) * smoothstep(0.024, 0.016, r) * lfade * (0.3 + 0.7 * act);
                    col += vec3(0.2, 0.5, 1.0) * exp(-r * 30.0) * act * 0.5 * lfade;
                }
            }
            fragColor = vec4(col, 1.0);
        }
        """,
        // 7 oscilloscope
        """
        void main() {
            vec2 p = P();
            float asp = u_res.x / u_res.y;
            vec3 col = vec3(0.0, 0.02, 0.01);
            vec2 g = p * 10.0;
            float gl = max(smoothstep(0.03, 0.0, abs(fract(g.x) - 0.5) - 0.47), smoothstep(0.03, 0.0, abs(fract(g.y) - 0.5) - 0.47));
            col += vec3(0.0, 0.08, 0.04) * gl * (1.0 - u_var);
            float x = p.x;
            float width = mix(asp, 0.0, u_var);
            float ph = x * u_amt2 * TAU + u_t * 10.0;
            float sq = sign(sin(ph)) * u_amt * 0.3;
            // distance to the square wave: horizontal run + vertical edges
            float dy = abs(p.y - sq);
            float edge = abs(fract(ph / PI) - 0.5) * PI / max(u_amt2 * TAU, 0.001);
            float dv = (abs(p.y) < u_amt * 0.3 + 0.002) ? abs(0.5 * PI / max(u_amt2 * TAU, 0.001) - edge) : 1.0;
            float d = min(dy, dv);
            float on = step(abs(x), width * 0.5 + 0.001);
            float beam = smoothstep(0.006, 0.0, d) + exp(-d * 60.0) * 0.4;
            col += vec3(0.4, 1.0, 0.6) * beam * on;
            // dot
            float dd = length(p);
            col += vec3(0.6, 1.0, 0.7) * (smoothstep(0.012, 0.0, dd) + exp(-dd * 40.0) * 0.6) * u_var * (0.6 + 0.4 * u_kick);
            fragColor = vec4(col, 1.0);
        }
        """,
    ];
}
