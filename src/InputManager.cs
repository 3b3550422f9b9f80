/*
 * Merges input axes and on-screen button presses into static per-frame click flags. Each frame,
 * Update reads every InputAxisState into a dictionary of ButtonState entries that also track hold
 * time. It then ORs each entry with the matching touch-button field to set the static *_CLICKED
 * flags. Character and level state events gate this: the flags are updated only while the
 * character is ALIVE and the level is PLAYING, and are forced false otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InputAxisState
{
	public string axisName;
	public float offValue;
	public Buttons button;
	public Condition condition;

	/// <summary>
	/// Input.GetAxis is re-read on each access. For example, with offValue 0.5 and GreaterThan, an
	/// axis value of 0.7 gives true and 0.5 gives false; any other condition gives false.
	/// </summary>
	public bool value
	{
		get
		{
			var val = Input.GetAxis(axisName);
			switch (condition)
			{
				case Condition.GreaterThan:
					return val > offValue;
				case Condition.LessThan:
					return val < offValue;
				default:
					return false;
			}
		}
	}
}

/// <summary>
/// InputManager keeps one of these per button; holdTime counts the seconds the button stays down
/// after its first pressed frame.
/// </summary>
public class ButtonState
{
	public bool value;
	public float holdTime;
}

public class InputManager : NB_Singleton<InputManager>
{
	private Dictionary<Buttons, ButtonState> buttonStates = new Dictionary<Buttons, ButtonState>();

	public InputAxisState[] inputs;

	//Buttons
	public static bool LEFT_CLICKED, RIGHT_CLICKED, DOWN_CLICKED;
	public static bool A_CLICKED, B_CLICKED;

	bool btnRight;
	bool btnLeft;
	bool btnDown;
	bool btnA;
	bool btnB;

	bool _enable;

	public LevelState _currentLvState;
	public CharacterState _currentCharState;

	void Start()
	{
		EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
		EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
		EVENT.OnFinishedTutorial += EVENT_OnFinishedTutorial;
	}

	void Update()
	{
		// While the time scale is zero nothing is updated, so the static flags keep the values
		// they had at the pause.
		if (Time.timeScale == 0) return;
		for (int i = 0; i < inputs.Length; i++)
			SetButtonValue(inputs[i].button, inputs[i].value);
		if (_enable)
			SetButtonsState();
		else
		{
			// The flags are cleared every frame while disabled, so readers of the static flags see
			// no input.
			A_CLICKED = B_CLICKED = DOWN_CLICKED = LEFT_CLICKED = RIGHT_CLICKED = false;
		}
	}

	private void OnDestroy()
	{
		EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
		EVENT.OnFinishedTutorial -= EVENT_OnFinishedTutorial;
	}

	void SetButtonsState()
	{
		if (_enable)
		{
			RIGHT_CLICKED = GetButtonValue(Buttons.Right) || btnRight;
			LEFT_CLICKED = GetButtonValue(Buttons.Left) || btnLeft;
			DOWN_CLICKED = GetButtonValue(Buttons.Down) || btnDown;
			A_CLICKED = GetButtonValue(Buttons.A) || btnA;
			B_CLICKED = GetButtonValue(Buttons.B) || btnB;
		}
	}

	public void RightButton_Pressed()
	{
		btnRight = true;
	}

	public void RightButton_Released()
	{
		btnRight = false;
	}

	public void LeftButton_Pressed()
	{
		btnLeft = true;
	}

	public void LeftButton_Released()
	{
		btnLeft = false;
	}

	public void DownButton_Pressed()
	{
		btnDown = true;
	}

	public void DownButton_Released()
	{
		btnDown = false;
	}

	public void FireButton_Pressed()
	{
		btnA = true;
	}

	public void FireButton_Released()
	{
		btnA = false;
	}

	public void JumpButton_Pressed()
	{
		btnB = true;
		// The jump flag drops after 0.1 seconds even if the button is still held, so B_CLICKED
		// stays true only briefly per press.
		Invoke("InvokeResetJumpTrigger", 0.1f);
	}

	public void JumpButton_Released()
	{
		btnB = false;
	}

	void InvokeResetJumpTrigger()
	{
		btnB = false;
	}

	public void SetButtonValue(Buttons key, bool value)
	{
		// A missing key gets an entry on first use, and GetButtonValue and GetButtonHoldTime
		// return false and 0 for buttons never seen.
		if (!buttonStates.ContainsKey(key))
		{
			buttonStates.Add(key, new ButtonState());
		}

		var btnState = buttonStates[key];
		// A release resets holdTime, and a continued press adds this frame's deltaTime. The first
		// pressed frame adds nothing, so at 0.02 s per frame holdTime reads 0, 0.02 and 0.04 over
		// three held frames.
		if (btnState.value == true && value == false)
		{
			btnState.holdTime = 0;
		}
		else if (btnState.value == true && value == true)
		{
			btnState.holdTime += Time.deltaTime;
		}

		btnState.value = value;
	}

	public bool GetButtonValue(Buttons key)
	{
		if (buttonStates.ContainsKey(key))
			return buttonStates[key].value;

		return false;
	}

	public float GetButtonHoldTime(Buttons key)
	{
		if (buttonStates.ContainsKey(key))
			return buttonStates[key].holdTime;

		return 0;
	}

	void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
	{
		_currentCharState = e.characterState;
		// Input is enabled only when both states match. Leaving that combination also clears the
		// touch-button fields, so a button held during the change reads as released afterward.
		if (_currentCharState == CharacterState.ALIVE && _currentLvState == LevelState.PLAYING)
		{
			_enable = true;
		}
		else
		{
			_enable = false;
			btnA = btnB = btnLeft = btnDown = btnRight = false;
		}
	}

	void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
	{
		_currentLvState = e.levelState;
		// Unlike the character handler, this one leaves the touch-button fields as they are while
		// input is disabled.
		if (_currentLvState == LevelState.PLAYING && _currentCharState == CharacterState.ALIVE)
		{
			_enable = true;
		}
		else
		{
			_enable = false;
		}
	}

	void EVENT_OnFinishedTutorial()
	{
		_enable = false;
		A_CLICKED = B_CLICKED = DOWN_CLICKED = LEFT_CLICKED = RIGHT_CLICKED = false;
	}

	internal void DisableInput()
	{
		A_CLICKED = B_CLICKED = DOWN_CLICKED = LEFT_CLICKED = RIGHT_CLICKED = false;
		// Disabling the component stops Update, so nothing here sets the flags again until the
		// component is re-enabled.
		enabled = false;
	}
}
