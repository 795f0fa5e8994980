// Stand-in rule for 2D Toolkit and SmoothMoves animations whose art is not shipped: a blank clip
// has a fixed short length and carries the one event the game's handlers wait for, chosen by name.
// Written for this project from the game's callers; not code of either library.
using System.Collections.Generic;

namespace tk2dRuntime
{
    internal static class BlankClips
    {
        /// <summary>
        /// Every blank clip runs 6 frames at 12 fps, half a second; a 2D Toolkit clip's length
        /// comes from its own frames and fps.
        /// </summary>
        public const int FrameCount = 6;
        public const float Fps = 12f;
        public const int EventFrame = FrameCount / 2;

        static readonly string[] s_LoopWords = { "idle", "stand", "run", "walk", "move", "loop" };
        static readonly string[] s_QuietWords = { "idle", "stand", "run", "walk", "move", "hit", "win" };
        static readonly string[] s_DeadWords = { "dead", "die", "death" };

        // Clips that keep a figure alive on screen loop; actions play once.
        public static bool IsLoop(string clipName) { return Has(clipName, s_LoopWords); }

        // The event a blank clip fires in its middle frame: "dead" for a death (tk2dUnitNormalEvent),
        // none for poses and reactions, "attack" for every other action (skills, bullets, effects):
        // tk2dSkillNormalEvent and tk2dNoPathBulletNormalEvent wait for it to deal their damage.
        public static string EventFor(string clipName)
        {
            if (Has(clipName, s_DeadWords)) return "dead";
            if (Has(clipName, s_QuietWords)) return null;
            return "attack";
        }

        // Whole words of the name ("skill_loop2" -> skill, loop), so "wind" is not "win".
        static bool Has(string clipName, string[] words)
        {
            var tokens = new List<string>();
            var sb = new System.Text.StringBuilder();
            foreach (char c in (clipName ?? "").ToLowerInvariant() + " ")
            {
                if (c >= 'a' && c <= 'z') { sb.Append(c); continue; }
                if (sb.Length > 0) { tokens.Add(sb.ToString()); sb.Clear(); }
            }
            foreach (string w in words)
                if (tokens.Contains(w)) return true;
            return false;
        }
    }
}
