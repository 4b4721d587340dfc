// Stand-in for Unity's Bounds (an axis-aligned box): only the members this game and the other stand-ins call, with Unity's geometry.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5F;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Extents * 2.0F; }
            set { m_Extents = value * 0.5F; }
        }

        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 min
        {
            get { return center - extents; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return center + extents; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5F;
            center = min + extents;
        }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.center - bounds.extents);
            Encapsulate(bounds.center + bounds.extents);
        }

        public void Expand(float amount)
        {
            amount *= .5F;
            extents += new Vector3(amount, amount, amount);
        }

        public void Expand(Vector3 amount)
        {
            extents += amount * .5F;
        }

        public bool Contains(Vector3 point)
        {
            Vector3 mn = min;
            Vector3 mx = max;
            return point.x >= mn.x && point.x <= mx.x
                && point.y >= mn.y && point.y <= mx.y
                && point.z >= mn.z && point.z <= mx.z;
        }

        public bool Intersects(Bounds bounds)
        {
            return (min.x <= bounds.max.x) && (max.x >= bounds.min.x) &&
                (min.y <= bounds.max.y) && (max.y >= bounds.min.y) &&
                (min.z <= bounds.max.z) && (max.z >= bounds.min.z);
        }

        public float SqrDistance(Vector3 point)
        {
            Vector3 closest = ClosestPoint(point);
            return (closest - point).sqrMagnitude;
        }

        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 mn = min;
            Vector3 mx = max;
            return new Vector3(
                Mathf.Clamp(point.x, mn.x, mx.x),
                Mathf.Clamp(point.y, mn.y, mx.y),
                Mathf.Clamp(point.z, mn.z, mx.z));
        }

        public bool IntersectRay(Ray ray)
        {
            float distance;
            return IntersectRay(ray, out distance);
        }

        // As in Unity: true when the ray meets the box ahead of its origin; distance is where it enters
        // the box along the ray (negative when the origin is already inside the box).
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0F;
            float tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            Vector3 origin = ray.origin;
            Vector3 dir = ray.direction;
            Vector3 mn = min;
            Vector3 mx = max;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i];
                float d = dir[i];
                if (Math.Abs(d) < 1e-12F)
                {
                    if (o < mn[i] || o > mx[i])
                    {
                        return false;
                    }
                    continue;
                }
                float f = 1.0F / d;
                float t0 = (mn[i] - o) * f;
                float t1 = (mx[i] - o) * f;
                if (t0 > t1)
                {
                    float tmp = t0;
                    t0 = t1;
                    t1 = tmp;
                }
                if (t0 > tmin)
                {
                    tmin = t0;
                }
                if (t1 < tmax)
                {
                    tmax = t1;
                }
                if (tmin > tmax || tmax < 0F)
                {
                    return false;
                }
            }
            if (float.IsNegativeInfinity(tmin))
            {
                // a ray with zero direction: it meets the box only when its origin is inside
                tmin = 0F;
            }
            distance = tmin;
            return true;
        }

        public static bool operator ==(Bounds lhs, Bounds rhs)
        {
            return lhs.center == rhs.center && lhs.extents == rhs.extents;
        }

        public static bool operator !=(Bounds lhs, Bounds rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            if (!(other is Bounds))
            {
                return false;
            }
            return Equals((Bounds)other);
        }

        public bool Equals(Bounds other)
        {
            return center.Equals(other.center) && extents.Equals(other.extents);
        }

        public override int GetHashCode()
        {
            return center.GetHashCode() ^ (extents.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return "Center: " + m_Center.ToString() + ", Extents: " + m_Extents.ToString();
        }

        public string ToString(string format)
        {
            return "Center: " + m_Center.ToString(format) + ", Extents: " + m_Extents.ToString(format);
        }
    }
}
