/*
 * Tuple.Create builds the two-, three- and four-item Tuple classes, each of which inherits the
 * smaller one. Equality compares items with the default comparer and also requires the same
 * runtime type, so a three-item tuple never equals a two-item one.
 */
using System.Collections.Generic;

public static class Tuple
{
    public static Tuple<T1, T2> Create<T1, T2>(T1 _1, T2 _2)
    {
        return new Tuple<T1, T2>(_1, _2);
    }

    public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 _1, T2 _2, T3 _3)
    {
        return new Tuple<T1, T2, T3>(_1, _2, _3);
    }

    public static Tuple<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 _1, T2 _2, T3 _3, T4 _4)
    {
        return new Tuple<T1, T2, T3, T4>(_1, _2, _3, _4);
    }
}

public class Tuple<T1, T2>
{
    /// <summary>
    /// These fields are writable, so changing one after the tuple is stored as a dictionary or set
    /// key changes its hash and loses the entry.
    /// </summary>
    public T1 _1;
    public T2 _2;

    public Tuple()
    {
    }

    public Tuple(T1 _1, T2 _2)
    {
        this._1 = _1;
        this._2 = _2;
    }

    public override bool Equals(object obj)
    {
        var other = obj as Tuple<T1, T2>;
        // The GetType check keeps equality symmetric between a base tuple and a derived one.
        return other != null && other.GetType() == GetType() && EqualityComparer<T1>.Default.Equals(_1, other._1) && EqualityComparer<T2>.Default.Equals(_2, other._2);
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(_1, _2);
    }
}

public class Tuple<T1, T2, T3> : Tuple<T1, T2>
{
    public T3 _3;

    public Tuple()
    {
    }

    public Tuple(T1 _1, T2 _2, T3 _3) : base(_1, _2)
    {
        this._3 = _3;
    }

    public override bool Equals(object obj)
    {
        var other = obj as Tuple<T1, T2, T3>;
        return other != null && base.Equals(obj) && EqualityComparer<T3>.Default.Equals(_3, other._3);
    }

    public override int GetHashCode()
    {
        // Hashes chain: the hash of the earlier items is combined with _3, so equal tuples give
        // equal hashes.
        return System.HashCode.Combine(base.GetHashCode(), _3);
    }
}

public class Tuple<T1, T2, T3, T4> : Tuple<T1, T2, T3>
{
    public T4 _4;

    public Tuple()
    {
    }

    public Tuple(T1 _1, T2 _2, T3 _3, T4 _4) : base(_1, _2, _3)
    {
        this._4 = _4;
    }

    public override bool Equals(object obj)
    {
        var other = obj as Tuple<T1, T2, T3, T4>;
        return other != null && base.Equals(obj) && EqualityComparer<T4>.Default.Equals(_4, other._4);
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(base.GetHashCode(), _4);
    }
}
