/*
 * A popup view type that adds nothing to BasePopView's behavior.
 */
using UnityEngine;

public class PlayerLeveledUp : BasePopView
{
}
