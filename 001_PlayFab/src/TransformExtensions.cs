using UnityEngine;

public static class TransformExtensions
{
    // Launch velocity from this position that passes through target under Physics2D.gravity, on
    // the high arc so it comes down onto the target. The speed is forceMin plus up to forceVar,
    // raised to the least speed that reaches the target and capped at maxSpeed. When maxSpeed is
    // below that least speed the target is out of reach and both components are NaN.
    public static Vector2 CalcAimVelocity(this Transform from, Vector2 target, float maxSpeed, float forceMin, float forceVar)
    {
        float g = -Physics2D.gravity.y;
        float dx = target.x - from.position.x;
        float dy = target.y - from.position.y;
        float x = Mathf.Abs(dx);
        float leastSpeed = Mathf.Sqrt(g * (dy + Mathf.Sqrt(x * x + dy * dy)));
        float speed = Mathf.Min(Mathf.Max(forceMin + Random.Range(0f, forceVar), leastSpeed), maxSpeed);
        if (speed < leastSpeed)
        {
            return new Vector2(float.NaN, float.NaN);
        }

        // tan(angle) = (v² + √(v⁴ - g(g x² + 2 y v²))) / (g x)
        float v2 = speed * speed;
        float root = Mathf.Sqrt(Mathf.Max(v2 * v2 - g * (g * x * x + 2f * dy * v2), 0f));
        return new Vector2(Mathf.Sign(dx) * g * x, v2 + root).normalized * speed;
    }
}
