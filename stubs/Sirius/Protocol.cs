// Stand-in for the game server's protocol types: a leaderboard entry and the leaderboards. No server is
// reachable here; the game fills them from its local profile.
namespace Sirius.Protocol
{
    /// <summary>The leaderboards, one an endless stage; numbered from 1.</summary>
    public enum Leaderboard
    {
        Stage1 = 1,
        Stage2 = 2,
        Stage3 = 3
    }

    public class SRankItem
    {
        public string Uid;
        public string IconName;
        public string DispName;
        public int Rank;
        public int Score;
    }
}
