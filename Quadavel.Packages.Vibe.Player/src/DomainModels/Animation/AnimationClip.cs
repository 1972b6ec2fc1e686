/*
 * Stores keyframes in ascending time order and samples a single float value at any time.
 * AddKeyframe keeps that order, and a new key replaces any key at exactly the same time. Evaluate
 * depends on the order: it holds the end values outside the keyed range and otherwise finds the
 * two keys around the time. The left key's kind picks step, linear or Bezier blending. Bezier
 * blending first solves the time curve for its parameter, then reads the value curve at that
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation
{
  public sealed class AnimationClip : IKeyframeTimeCollection
  {
    private readonly List<Keyframe> _keyframes = new();

    public IEnumerable<float> EnumerateKeyTimes() => _keyframes.Select(keyframe => keyframe.Time);

    public void AddKeyframe(Keyframe kf)
    {
      // Finds the first key at or after the new time. For times [0,1,2], adding 1.5 gives index 2
      // and an insert, giving [0,1,1.5,2].
      var insertIndex = _keyframes.FindIndex(k => k.Time >= kf.Time);
      // -1 means the new key is later than every key.
      if (insertIndex == -1)
      {
        _keyframes.Add(kf);
        return;
      }

      // An exact float match replaces the key, so no two keys share a time.
      if (_keyframes[insertIndex].Time == kf.Time)
      {
        _keyframes[insertIndex] = kf;
        return;
      }

      _keyframes.Insert(insertIndex, kf);
    }

    public float Evaluate(float time)
    {
      if (_keyframes.Count == 0)
        return 0f;
      if (_keyframes.Count == 1)
        return _keyframes[0].Value;
      if (time <= _keyframes[0].Time)
        return _keyframes[0].Value;
      if (time >= _keyframes[^1].Time)
        return _keyframes[^1].Value;

      // The time lies strictly between the first and last keys here, so the index is at least 1. A
      // time equal to an interior key picks that key as left.
      var rightIndex = _keyframes.FindIndex(k => k.Time > time);
      var left = _keyframes[rightIndex - 1];
      var right = _keyframes[rightIndex];

      // Unknown kinds hold the left value, like Step.
      return left.Kind switch
      {
        InterpolationKind.Step => left.Value,
        InterpolationKind.Linear => EvaluateLinear(left, right, time),
        InterpolationKind.Bezier => EvaluateBezier(left, right, time),
        _ => left.Value
      };
    }

    private static float EvaluateLinear(Keyframe left, Keyframe right, float time)
    {
      // For keys (0,10) and (2,20) at time 0.5, u is 0.25 and the result is 12.5.
      var u = (time - left.Time) / (right.Time - left.Time);
      return left.Value + u * (right.Value - left.Value);
    }

    private static float EvaluateBezier(Keyframe left, Keyframe right, float time)
    {
      var p0x = left.Time;
      var p0y = left.Value;
      // Tangents are offsets in time and value: out from the left key, in from the right key.
      var p1x = left.Time + left.TangentOutX;
      var p1y = left.Value + left.TangentOutY;
      var p2x = right.Time + right.TangentInX;
      var p2y = right.Value + right.TangentInY;
      var p3x = right.Time;
      var p3y = right.Value;

      // Newton-Raphson solve cubic bezier where X(u) = time
      var u = (time - p0x) / (p3x - p0x);
      // Starts from the linear guess and runs at most 8 steps. It stops early on a near-flat slope
      // or once x is within 1e-5 of the time.
      for (var iteration = 0; iteration < 8; ++iteration)
      {
        var x = BezierValue(p0x, p1x, p2x, p3x, u);
        var dx = BezierDerivative(p0x, p1x, p2x, p3x, u);
        if (MathF.Abs(dx) < 1e-6f)
          break;
        u -= (x - time) / dx;
        u = Math.Clamp(u, 0f, 1f);

        if (MathF.Abs(x - time) < 1e-5f)
          break;
      }

      return BezierValue(p0y, p1y, p2y, p3y, u);
    }

    private static float BezierValue(float p0, float p1, float p2, float p3, float t)
    {
      var inverseT = 1f - t;
      return inverseT * inverseT * inverseT * p0
        + 3f * inverseT * inverseT * t * p1
        + 3f * inverseT * t * t * p2
        + t * t * t * p3;
    }

    private static float BezierDerivative(float p0, float p1, float p2, float p3, float t)
    {
      var inverseT = 1f - t;
      return 3f * inverseT * inverseT * (p1 - p0)
        + 6f * inverseT * t * (p2 - p1)
        + 3f * t * t * (p3 - p2);
    }
  }
}
