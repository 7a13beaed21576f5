using UnityEngine;
using UnityEngine.UI;

public class ToolTip : MonoBehaviour
{
    public Text InfoText;
    public Text ContentText;
    public ScrollRect ScrollRect;
    public CanvasGroup CanvasGroup;
    public PlayerGlobalHandler Controller;
    public float RemainingTime;
    public float CurrentTime;
    public float StartTime = 10.0f;
    public float Speed = 2.0f;
    public float WaitTime = 25.0f;

    void Start ()
    {
        Controller.Collapse();
    }

    void Update()
    {
        // While fully hidden, the content scrolls back to the top, so it reopens at the start.
        if (CanvasGroup != null && CanvasGroup.alpha == 0.0f && ScrollRect != null)
        {
            ScrollRect.verticalNormalizedPosition = 1;
        }
        // Any click restarts the idle timer and leaves one unit of time before collapsing.
        if (Input.GetMouseButtonDown(0))
        {
            CurrentTime = 0;
            RemainingTime = 1.0f;
        }

        // Timers run at Speed times real time: with Speed 2, WaitTime 25 is reached after 12.5
        // idle seconds, then Expand repeats every frame.
        float factor = Time.deltaTime * Speed;
        if (CurrentTime > WaitTime)
        {
            Controller.Expand();
            return;
        }

        CurrentTime += factor;
        if (RemainingTime <= 0)
        {
            Controller.Collapse();
        }
        else
        {
            RemainingTime -= factor;
        }
    }

    public void Activate()
    {
        Controller.Expand();
        RemainingTime = StartTime;
        CurrentTime = 0;
    }

    public void Deactivate()
    {
        Controller.Collapse();
        RemainingTime = 0;
        CurrentTime = 0;
    }

    public void SwapTexts(string info, string content)
    {
        if (InfoText != null)
        {
            InfoText.text = info;
        }
        if (ContentText != null)
        {
            ContentText.text = content;
        }
    }
}
