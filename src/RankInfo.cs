using Thrift.Protocol;

/// <summary>
/// The player's place on one leaderboard: the rank, the best score kept and the last score.
/// </summary>
public class RankInfo
{
    [TDataMember(1)]
    public int Rank;

    [TDataMember(2)]
    public int ScoreHistory;

    [TDataMember(3)]
    public int Score;

    public RankInfo()
    {
    }
}
