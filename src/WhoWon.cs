/// <summary>
/// Carries the result of the Conclave from the game scene to the ending scene: a rival's name,
/// "Split" or "Unanimous".
/// </summary>
public static class WhoWon
{
    public static string winner;
}
