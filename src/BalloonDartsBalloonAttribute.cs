using UnityEngine;

/// <summary>
/// Dart hits read type for the score. Mode 2 also grants 10 tickets.
/// </summary>
public class BalloonDartsBalloonAttribute : BaseBehaviour
{
    public BalloonType type;

    //balloon的模式 0 1 免费 2付费
    public int mode;
}
