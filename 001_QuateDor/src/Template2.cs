/*
 * Holds an unordered pair: Equals treats (a, b) and (b, a) as equal. GetHashCode XORs the two
 * element hashes so both orders hash alike, which the symmetric equality needs for use as a
 * dictionary or set key. Equal elements cancel, so (x, x) hashes to 0.
 */
using System;

/// <summary>
/// 模板二元组
/// </summary>
public class Template2<T> : IEquatable<Template2<T>>
{
    //模板属性字段
    public T v1;
    public T v2;

    public Template2() { v1 = default(T); v2 = default(T); }

    public Template2(T v1, T v2) { this.v1 = v1; this.v2 = v2; }

    // 自定义相等比较函数
    public bool Equals(Template2<T> other)
    {
        if ((this.v1.Equals(other.v1) && this.v2.Equals(other.v2)) || (this.v1.Equals(other.v2) && this.v2.Equals(other.v1)))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public override int GetHashCode()
    {
        return (v1 == null ? 0 : v1.GetHashCode()) ^ (v2 == null ? 0 : v2.GetHashCode());
    }

    public override string ToString()
    {
        return string.Format("{0}     {1}", v1, v2);
    }
}
