/// <summary>
/// Holds string constants for four leaderboard identifiers: the slice, jump and space game leaders,
/// and one unnamed leaderboard.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_slice_game_leaders = "LEADERBOARD_ID_SLICE_GAME";
    public const string leaderboard_jump_game_leaders = "LEADERBOARD_ID_JUMP_GAME";
    public const string leaderboard_ = "LEADERBOARD_ID_UNNAMED";
    public const string leaderboard_space_game_leaders = "LEADERBOARD_ID_SPACE_GAME";
}
