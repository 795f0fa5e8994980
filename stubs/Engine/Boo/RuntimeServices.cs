// Stand-in for Boo's runtime helpers (Boo.Lang.Runtime.RuntimeServices) that the Boo-compiled VFX demo
// scripts call. Written for this project from the game's calls; not Boo's code.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        // Boo's '+' on two strings is concatenation; a null operand counts as empty.
        public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
    }
}
