// 挑战赛名次奖励：第1、2、3名，第4-5名，第6-10名
public static class ChallengeConfig
{
    public static int[] prize = { 50, 30, 20, 200, 100 };
    // true = 钻石，false = 金币
    public static bool[] diamond = { true, true, true, false, false };

    // rank 从 0 开始
    static int GetRow(int rank)
    {
        // Ranks 0..2 map to rows 0..2, ranks 3 and 4 to row 3, and every rank from 5 up, even past
        // tenth, to row 4.
        if (rank < 3)
        {
            return rank;
        }
        return rank < 5 ? 3 : 4;
    }

    public static int GetPrize(int rank)
    {
        return prize[GetRow(rank)];
    }

    public static bool GetPrizeType(int rank)
    {
        return diamond[GetRow(rank)];
    }
}
