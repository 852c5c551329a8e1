// Stands in for the Unity engine's 2D physics: every collider is the axis-aligned box around its object's position.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode2D
{
    Impulse
}

public class Collider2D : Component
{
    internal virtual Vector2 Size => new Vector2();
    public Bounds bounds => new Bounds { center = transform.position, size = Size };
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size;
    internal override Vector2 Size => size;
}

public class CircleCollider2D : Collider2D
{
    public float radius;
    /// <summary>
    /// A circle collides as its bounding square here, where Unity uses the true circle.
    /// </summary>
    internal override Vector2 Size => new Vector2(radius * 2, radius * 2);
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;

    public void AddForce(Vector2 force, ForceMode2D mode)
    {
        velocity.x += force.x;
        velocity.y += force.y;
    }
}

public class Collision2D
{
}

public struct RaycastHit2D
{
    public float distance;
    internal Collider2D collider;

    public static implicit operator bool(RaycastHit2D hit) => hit.collider;
}

public static class Physics2D
{
    static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

    static IEnumerable<T> Active<T>() => Host.Running().SelectMany(o => o.components.OfType<T>());

    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
    {
        return Active<Collider2D>().Where(c =>
        {
            Bounds b = c.bounds;
            float dx = point.x - Math.Clamp(point.x, b.min.x, b.max.x);
            float dy = point.y - Math.Clamp(point.y, b.min.y, b.max.y);
            return dx * dx + dy * dy <= radius * radius;
        }).ToArray();
    }

    // As in Unity, a box that holds the origin is hit at distance 0; a ray along a box's edge misses it.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
    {
        RaycastHit2D hit = new RaycastHit2D();
        foreach (Collider2D c in Active<Collider2D>())
        {
            Bounds b = c.bounds;
            float enter = 0, exit = float.PositiveInfinity;
            if (Slab(origin.x, direction.x, b.min.x, b.max.x, ref enter, ref exit) && Slab(origin.y, direction.y, b.min.y, b.max.y, ref enter, ref exit)
                && exit > 0 && enter <= exit && enter <= distance && (!hit || enter < hit.distance))
                hit = new RaycastHit2D { distance = enter, collider = c };
        }
        return hit;
    }

    static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
    {
        if (direction == 0)
            return origin > min && origin < max;
        float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
        enter = Math.Max(enter, Math.Min(t1, t2));
        exit = Math.Min(exit, Math.Max(t1, t2));
        return true;
    }

    // Bodies fall and move, overlaps are pushed apart, and pairs that come into contact are told once.
    internal static void Step()
    {
        // Bodies move once per host frame by Time.deltaTime, with gravity fixed at 9.81 downward
        // and no gravity scale; Unity steps physics on its own fixed timestep.
        foreach (Rigidbody2D body in Active<Rigidbody2D>())
        {
            body.velocity.y -= 9.81f * Time.deltaTime;
            body.transform.position += body.velocity * Time.deltaTime;
        }
        List<Collider2D> colliders = Active<Collider2D>().ToList();
        HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                if (!a.GetComponent<Rigidbody2D>() && !b.GetComponent<Rigidbody2D>())
                    continue;
                Bounds p = a.bounds, q = b.bounds;
                float overlapX = Math.Min(p.max.x, q.max.x) - Math.Max(p.min.x, q.min.x);
                float overlapY = Math.Min(p.max.y, q.max.y) - Math.Max(p.min.y, q.min.y);
                if (overlapX < 0 || overlapY < 0)
                    continue;
                if (overlapX > 0 && overlapY > 0)
                    Separate(a, b, overlapX, overlapY);
                touching.Add((a, b));
                if (!contacts.Contains((a, b)))
                {
                    foreach (MonoBehaviour behaviour in a.gameObject.components.Concat(b.gameObject.components).OfType<MonoBehaviour>())
                        Host.Send(behaviour, "OnCollisionEnter2D", new Collision2D());
                }
            }
        }
        // Only OnCollisionEnter2D is ever sent; Unity also sends OnCollisionStay2D and
        // OnCollisionExit2D.
        contacts = touching;
    }

    // Pushes the pair apart along the shallower axis; a box without a body never moves.
    static void Separate(Collider2D a, Collider2D b, float overlapX, float overlapY)
    {
        bool alongX = overlapX < overlapY;
        if (alongX ? a.transform.position.x > b.transform.position.x : a.transform.position.y > b.transform.position.y)
            (a, b) = (b, a);
        Rigidbody2D first = a.GetComponent<Rigidbody2D>(), second = b.GetComponent<Rigidbody2D>();
        if (alongX)
        {
            float push = first && second ? overlapX / 2 : overlapX;
            if (first)
            {
                a.transform.position.x -= push;
                first.velocity.x = Math.Min(first.velocity.x, 0);
            }
            if (second)
            {
                b.transform.position.x += push;
                second.velocity.x = Math.Max(second.velocity.x, 0);
            }
        }
        else if (second)
        {
            // The upper body rests on the lower one: it stops falling and sliding.
            b.transform.position.y = a.bounds.max.y + b.bounds.size.y / 2;
            second.velocity = new Vector2(0, Math.Max(second.velocity.y, 0));
        }
        else
        {
            a.transform.position.y = b.bounds.min.y - a.bounds.size.y / 2;
            first.velocity.y = Math.Min(first.velocity.y, 0);
        }
    }
}
