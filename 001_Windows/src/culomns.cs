/*
 * The leaderboard's score columns (the server's NameColumn).
 */
public enum culomns
{
    Score
}
