// Stand-in for NGUI: UIButtonColor, UIButton, UIEventTrigger, UIToggle and UIInput, run by the OnClick/OnPress messages a tap sends.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    protected State mState = State.Normal;
    private Color mDefaultColor;
    private bool mInitDone;

    public State state
    {
        get { return mState; }
    }

    // The colour of the Normal state; at first the widget's own colour.
    public Color defaultColor
    {
        get
        {
            Init();
            return mDefaultColor;
        }
        set
        {
            Init();
            mDefaultColor = value;
            if (mState == State.Normal)
            {
                Apply(value);
            }
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
    }

    // Colours the widget at once (NGUI fades over a short time; instant is the same end state).
    public void SetState(State state, bool instant)
    {
        Init();
        mState = state;
        Apply(state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor);
    }

    private void Init()
    {
        if (mInitDone)
        {
            return;
        }
        mInitDone = true;
        UIWidget widget = GetComponent<UIWidget>();
        mDefaultColor = widget != null ? widget.color : Color.white;
    }

    private void Apply(Color color)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = color;
        }
    }

    protected void OnPress(bool isPressed)
    {
        if (isEnabled)
        {
            SetState(isPressed ? State.Pressed : State.Normal, false);
        }
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Enabled, and its collider (if any) too.
    public override bool isEnabled
    {
        get
        {
            Collider collider = GetComponent<Collider>();
            return enabled && (collider == null || collider.enabled);
        }
    }

    void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
}

// Runs its lists on a tap's messages: onPress when pressed, onRelease when let go, onClick on a click.
public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnPress(bool pressed)
    {
        Run(pressed ? onPress : onRelease);
    }

    void OnClick()
    {
        Run(onClick);
    }

    private void Run(List<EventDelegate> list)
    {
        if (current != null || !enabled)
        {
            return;
        }
        current = this;
        EventDelegate.Execute(list);
        current = null;
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    private bool mIsActive;

    // Setting a different value runs onChange, with UIToggle.current set to this toggle.
    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value)
            {
                return;
            }
            mIsActive = value;
            UIToggle before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    private string mValue = "";

    // The typed text; a change shows it on the label and runs onChange.
    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            if (label != null)
            {
                label.text = value;
            }
            Run(onChange);
        }
    }

    public void Submit()
    {
        Run(onSubmit);
    }

    private void Run(List<EventDelegate> list)
    {
        UIInput before = current;
        current = this;
        EventDelegate.Execute(list);
        current = before;
    }
}
