/*
 * Gives one lazily created shared instance that reads either touch or mouse input through the same
 * calls. Each Get method stores the pointer position it read, and GetPosition returns whatever the
 * latest such call stored.
 */
using UnityEngine;

public class InputManager
{
	static InputManager instance;
	public static InputManager singlton{
		get{
			if(null==instance){
				instance = new InputManager();
			}
			return instance;
		}
	}
	private Vector3 position;
	public InputManagerType type;
	
	public Vector3 GetPosition ()
	{	
		return position;
	}
	
	
	/// <summary>
	/// index is a touch index for Android, so it must be below Input.touchCount, and a mouse button
	/// number for PC.
	/// </summary>
	public bool GetDown (InputManagerType type, int index)
	{
		switch(type)
		{
			case InputManagerType.Android:
			{			
				Vector2 touchPos = Input.GetTouch(index).position;
				position = new Vector3(touchPos.x, touchPos.y, 0);
				return Input.GetTouch(index).phase == TouchPhase.Began;
			}
			case InputManagerType.PC:
			{			
				position = Input.mousePosition;
				return Input.GetMouseButtonDown(index);
			}
		}
		position = Vector3.zero;
		return false;
	}
	
	public bool GetUp (InputManagerType type, int index)
	{
		switch(type)
		{
			case InputManagerType.Android:
			{			
				Vector2 touchPos = Input.GetTouch(index).position;
				position = new Vector3(touchPos.x, touchPos.y, 0);
				return Input.GetTouch(index).phase == TouchPhase.Ended;
			}
			case InputManagerType.PC:
			{			
				position = Input.mousePosition;
				return Input.GetMouseButtonUp(index);
			}
		}
		position = Vector3.zero;
		return false;
	}
	
	public bool GetMove (InputManagerType type, int index)
	{
		switch(type)
		{
			case InputManagerType.Android:
			{			
				Vector2 touchPos = Input.GetTouch(index).position;
				position = new Vector3(touchPos.x, touchPos.y, 0);
				return Input.GetTouch(index).phase == TouchPhase.Moved;
			}
			case InputManagerType.PC:
			{			
				position = Input.mousePosition;
				// For PC this is true while the button is held, whether or not the mouse moves.
				return Input.GetMouseButton(index);
			}
		}
		// Unlike GetDown and GetUp, an unmatched type here leaves the stored position unchanged.
		return false;
	}
}
