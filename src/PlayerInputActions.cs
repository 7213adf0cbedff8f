/*
 * Builds an InControl action set for menus and movement, plus a factory with keyboard, gamepad and
 * mouse defaults. The four direction actions also feed the two-axis Move, so each direction
 * binding drives both. The factory also sets how rebinding listens: unknown controllers are
 * accepted, at most four bindings are allowed, and Escape cancels.
 */
using InControl;

public class PlayerInputActions : PlayerActionSet
{
	public PlayerAction Back;
	public PlayerAction Select;
	public PlayerAction Left;
	public PlayerAction Right;
	public PlayerAction Up;
	public PlayerAction Down;
	public PlayerTwoAxisAction Move;


	public PlayerInputActions()
	{
		Select   = CreatePlayerAction( "Select" );
		Back    = CreatePlayerAction( "Back" );
		Left = CreatePlayerAction( "Move Left" );
		Right = CreatePlayerAction( "Move Right" );
		Up = CreatePlayerAction( "Move Up" );
		Down = CreatePlayerAction( "Move Down" );
		// Argument order is negative X, positive X, negative Y, positive Y, so Left and Down give
		// negative values.
		Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up );
	}


	public static PlayerInputActions CreateWithDefaultBindings()
	{
		var playerActions = new PlayerInputActions();

		playerActions.Select.AddDefaultBinding( Key.Return, Key.Space );
		playerActions.Select.AddDefaultBinding( InputControlType.Action1 );
		playerActions.Select.AddDefaultBinding( Mouse.LeftButton );

		playerActions.Back.AddDefaultBinding( Key.Delete );
		playerActions.Back.AddDefaultBinding( Key.Q );
		playerActions.Back.AddDefaultBinding( Key.Escape );
		playerActions.Back.AddDefaultBinding( InputControlType.Action3 );
		playerActions.Back.AddDefaultBinding( InputControlType.Back );

		playerActions.Up.AddDefaultBinding( Key.UpArrow);
		playerActions.Down.AddDefaultBinding( Key.DownArrow);
		playerActions.Left.AddDefaultBinding( Key.LeftArrow );
		playerActions.Right.AddDefaultBinding( Key.RightArrow );

		// Either stick direction, the triggers or the d-pad steer sideways, so a pad can also use
		// its triggers for left and right.
		playerActions.Left.AddDefaultBinding( InputControlType.LeftStickLeft );
		playerActions.Left.AddDefaultBinding( InputControlType.LeftTrigger );
		playerActions.Right.AddDefaultBinding( InputControlType.LeftStickRight );
		playerActions.Right.AddDefaultBinding( InputControlType.RightTrigger );
		playerActions.Up.AddDefaultBinding( InputControlType.LeftStickUp );
		playerActions.Down.AddDefaultBinding( InputControlType.LeftStickDown );
		playerActions.Left.AddDefaultBinding( InputControlType.DPadLeft );
		playerActions.Right.AddDefaultBinding( InputControlType.DPadRight );
		playerActions.Up.AddDefaultBinding( InputControlType.DPadUp );
		playerActions.Down.AddDefaultBinding( InputControlType.DPadDown );

		playerActions.ListenOptions.IncludeUnknownControllers = true;
		playerActions.ListenOptions.MaxAllowedBindings = 4;

		playerActions.ListenOptions.OnBindingFound = (action, binding) => {
			// Pressing Escape while listening stops listening and is rejected rather than bound,
			// so it cancels a rebind; any other input is accepted.
			if (binding == new KeyBindingSource( Key.Escape ))
			{
				action.StopListeningForBinding();
				return false;
			}

			return true;
		};

		// The added and rejected handlers only log.
		playerActions.ListenOptions.OnBindingAdded += (action, binding) => {
			UnityEngine.Debug.Log( "Binding added... " + binding.DeviceName + ": " + binding.Name );
		};

		playerActions.ListenOptions.OnBindingRejected += (action, binding, reason) => {
			UnityEngine.Debug.Log( "Binding rejected... " + reason );
		};

		return playerActions;
	}
}
