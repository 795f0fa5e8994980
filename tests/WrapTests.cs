/*
 * Each listed wrap type gets a round trip: ServerTests.Fill builds an instance, PackUtil packs it
 * into a Packet, and PackUtil unpacks a new instance. AssertSame then compares the two
 * recursively, and the test checks that no bytes are left unread.
 */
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
        object wrap = ServerTests.Fill(type, ref seed, 0);
        var pack = new Packet();
        PackUtil.Pack(pack, wrap);
        pack.Flip();

        object back = PackUtil.Unpack(type, pack);

        AssertSame(wrap, back, type.Name);
        // Any bytes left over mean Unpack read less than Pack wrote, even when every field
        // compared equal.
        Assert.Equal(0, pack.Remaining);
    }

    /// <summary>
    /// Array elements and public instance fields of Wrapper values are compared recursively, so a
    /// failure message names its location, such as "PlayerWrap.field[2]".
    /// </summary>
    static void AssertSame(object expected, object actual, string path)
    {
        if (expected is Array a)
        {
            var b = (Array)actual;
            // The lengths are checked first, so the loop below never reads past the end of the
            // shorter array.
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
            // The static Equals treats two nulls as equal, and a null on only one side as a
            // mismatch.
            Assert.True(Equals(expected, actual), path + ": " + expected + " != " + actual);
        }
    }
}
