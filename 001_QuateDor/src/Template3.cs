/*
 * Holds an ordered triple whose Equals compares the elements position by position.
 */
using System;

/// <summary>
/// 模板三元组
/// </summary>
public class Template3<T> : IEquatable<Template3<T>>
{
    //模板属性字段
    public T v1;
    public T v2;
    public T v3;

    public Template3() { v1 = default(T); v2 = default(T); v3 = default(T); }

    public Template3(T v1, T v2, T v3) { this.v1 = v1; this.v2 = v2; this.v3 = v3; }

    // 自定义相等比较函数
    public bool Equals(Template3<T> other)
    {
        return this.v1.Equals(other.v1) && this.v2.Equals(other.v2) && this.v3.Equals(other.v3);
    }

    public override int GetHashCode()
    {
        // The 17/31 combination depends on order, matching Equals. Unchecked lets the arithmetic
        // wrap on overflow instead of throwing in checked builds.
        unchecked
        {
            int h = 17;
            h = h * 31 + (v1 == null ? 0 : v1.GetHashCode());
            h = h * 31 + (v2 == null ? 0 : v2.GetHashCode());
            h = h * 31 + (v3 == null ? 0 : v3.GetHashCode());
            return h;
        }
    }
}
