/*
 * Holds a nullable game type and a click flag for a UI item.
 */
using UnityEngine;

public class ItemAttributeUI : BaseBehaviour
{
    public GameType? gameType       = null;
    public bool isClick             = false;
}
