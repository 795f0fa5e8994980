using System;
using System.Reflection;
using Xunit;

// Each wrap written for the missing messages reads back, field by field, what it wrote.
public class WrapTests
{
    [Theory]
    [InlineData(typeof(PlayerWrap))]
    [InlineData(typeof(RuneWrap))]
    [InlineData(typeof(PVEGroupWrap))]
    [InlineData(typeof(PVEWrap))]
    [InlineData(typeof(TaskWrap))]
    [InlineData(typeof(TeamWrap))]
    [InlineData(typeof(ShopWrap))]
    [InlineData(typeof(SignedWrap))]
    [InlineData(typeof(MopupWrap))]
    [InlineData(typeof(MonsterBonusWrap))]
    [InlineData(typeof(NewsTickerMsgWrap))]
    [InlineData(typeof(RechargeWrap))]
    public void NewWrapRoundTripsThroughPackUtil(Type type)
    {
        int seed = 1;
        object wrap = Fill(type, ref seed, 0);
        var pack = new Packet();
        PackUtil.Pack(pack, wrap);
        pack.Flip();

        object back = PackUtil.Unpack(type, pack);

        AssertSame(wrap, back, type.Name);
        Assert.Equal(0, pack.Remaining);
    }

    // Every field gets its own value, so that two fields swapped on the wire are caught.
    static object Fill(Type type, ref int seed, int depth)
    {
        seed++;
        if (type == typeof(int)) return seed;
        if (type == typeof(long)) return 1000000000000L + seed;
        if (type == typeof(short)) return (short)seed;
        if (type == typeof(bool)) return seed % 2 == 0;
        if (type == typeof(float)) return seed + 0.5f;
        if (type == typeof(double)) return seed + 0.25;
        if (type == typeof(string)) return "s" + seed;
        if (type.IsArray)
        {
            Array arr = Array.CreateInstance(type.GetElementType(), depth < 2 ? 2 : 0);
            for (int i = 0; i < arr.Length; i++) arr.SetValue(Fill(type.GetElementType(), ref seed, depth + 1), i);
            return arr;
        }
        object obj = Activator.CreateInstance(type);
        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            f.SetValue(obj, Fill(f.FieldType, ref seed, depth + 1));
        return obj;
    }

    static void AssertSame(object expected, object actual, string path)
    {
        if (expected is Array a)
        {
            var b = (Array)actual;
            Assert.True(a.Length == b.Length, path + ": length");
            for (int i = 0; i < a.Length; i++) AssertSame(a.GetValue(i), b.GetValue(i), path + "[" + i + "]");
        }
        else if (expected is Wrapper)
        {
            foreach (FieldInfo f in expected.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                AssertSame(f.GetValue(expected), f.GetValue(actual), path + "." + f.Name);
        }
        else
        {
            Assert.True(Equals(expected, actual), path + ": " + expected + " != " + actual);
        }
    }
}
