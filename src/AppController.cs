/// <summary>
/// Holds what outlives a scene load: the level chosen in the menu and the two clocks of that level.
/// </summary>
public class AppController {

    /// <summary>The level being played, 1 to 15.</summary>
    public static int selectedlevel = 1;

    /// <summary>Seconds left before the level fails.</summary>
    public static float TimeB;

    /// <summary>Seconds elapsed since the level started.</summary>
    public static float TimeF;

}
