/*
 * Drives a horizontal slide-out panel that shows the Phantom's recent tickets, the current round
 * and the rounds until the Phantom shows. The panel rests at the x it had on Start and can slide
 * left to a limit set by the width of its RoundsPanel child. Lock followed by Move drags it with
 * the pointer, while swipes and clicks set one of two flags that Update uses to animate it back or
 * out. Each frame Update also looks up the Phantom in GameState if none is set, turns child labels
 * and cells to GameState's current player axis angle, and refreshes the ticket slots and round
 * texts.
 */
using System;
using System.Linq;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PhantomSlipController : SwipeScript {
    public float Speed = 700;

    public Sprite Bus;
    public Sprite Tram;
    public Sprite Taxi;
    public Sprite Boat;
    public Sprite Train;
    public Sprite Black;

    private Phantom _phantom;
    public bool Locked;
    /// <summary>
    /// _reference and _currentPosition hold the pointer x and panel x captured by Lock; Move
    /// measures the drag from them.
    /// </summary>
    private float _reference;
    private float _currentPosition;
    /// <summary>
    /// Resting x, read once in Start; retraction stops here and Move never goes right of it.
    /// </summary>
    private float _defaultPosition;

    /// <summary>
    /// StartExpand and StartRetract set at most one of these two flags; Update animates whichever
    /// is set and clears it when the end is reached.
    /// </summary>
    private bool _retracting;
    private bool _expanding;
    /// <summary>
    /// Set by Move and cleared only by Retract; while it is set, unforced StartExpand and
    /// StartRetract calls are ignored.
    /// </summary>
    private bool _draging;

    public Phantom Phantom
    {
        get { return _phantom; }
        // Assigning a Phantom rebuilds the child PhantomTurnsController's cells; Update assigns it
        // only while it is null.
        set {
            _phantom = value;
            var phantomTurnsController =
                GetComponentInChildren<PhantomTurnsController>();
            if (phantomTurnsController != null)
            {
                phantomTurnsController.Phantom = Phantom;
                phantomTurnsController.Generate();
            }
        }
    }

    void Start()
    {
        _defaultPosition = transform.localPosition.x;
    }

    float GetMaxPosition()
    {
        var width =
            transform
                .Find("RoundsPanel")
                .GetComponent<RectTransform>()
                .rect.width;
        // Leftmost x the panel may reach: the resting x minus the RoundsPanel width less 4, times
        // the x scale. With a resting x of 500, a width of 404 and a scale of 1, the limit is 100.
        return _defaultPosition - (width - 4) * transform.localScale.x;
    }

    /// <summary>
    /// Must run before Move, because it captures the pointer and panel x that the drag is measured
    /// from.
    /// </summary>
    public void Lock() {
        Locked = true;
        _reference = Input.mousePosition.x;
        _currentPosition = transform.localPosition.x;
    }

    public void Unlock() {
        Locked = false;
    }

    public void Move() {
        _draging = true;
        var mousePosition = Input.mousePosition.x;
        // Panel x follows the pointer's offset since Lock, clamped to [GetMaxPosition,
        // _defaultPosition]. With a reference of 300 and a start of 500, a pointer at 250 gives
        // 450 and a pointer at 50 gives 250, while a pointer at 400 gives 600, which clamps to
        // 500.
        transform.localPosition =
            new Vector2(
                Math.Max(
                    GetMaxPosition(),
                    Math.Min(
                        _defaultPosition,
                        mousePosition - _reference + _currentPosition
                        )),
                transform.localPosition.y);
    }

    public void StartExpand(bool force = false) {
        if (!_draging || force) {
            _retracting = false;
            _expanding = true;
        }
    }

    public void StartRetract(bool force = false) {
        if (!_draging || force) {
            _retracting = true;
            _expanding = false;
        }
    }

    /// <summary>
    /// Ends the drag state only and does not move the panel.
    /// </summary>
    public void Retract() {
        _draging = false;
    }

    /// <summary>
    /// Swipes force the animation even while a drag is flagged.
    /// </summary>
    public override void SwipeLeft() {
        StartExpand(true);
    }

    public override void SwipeRight() {
        StartRetract(true);
    }

    public override void SwipeUp() { }
    public override void SwipeDown() { }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // With no touches, -1 makes the UI check use the mouse pointer instead of a finger.
            var fingerId = Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1;
            var isTouch = EventSystem.current.IsPointerOverGameObject(fingerId);
            // A press on a UI object only clears the drag flag, while a press anywhere else forces
            // the panel back.
            if (isTouch)
                Retract();
            else
                StartRetract(true);
        }
        // A release retracts only if no drag is still flagged.
        if (Input.GetMouseButtonUp(0))
            StartRetract(false);

        CallInUpdate();

        if (_retracting)
        {
            // Moves right at Speed units per second, which is 14 units for a 0.02 s frame at 700,
            // then snaps to the resting x once it passes it.
            transform.localPosition += Vector3.right * Time.deltaTime * Speed;
            if (transform.localPosition.x > _defaultPosition)
            {
                transform.localPosition =
                    new Vector2(_defaultPosition, transform.localPosition.y);
                _retracting = false;
            }
        }
        if (_expanding)
        {
            // Mirrors retraction, stopping at the left limit.
            transform.localPosition -= Vector3.right * Time.deltaTime * Speed;
            if (transform.localPosition.x < GetMaxPosition()) {
                transform.localPosition =
                    new Vector2(GetMaxPosition(), transform.localPosition.y);
                _expanding = false;
            }
        }

        if (Phantom == null)
        {
            // Searched every frame until GameState holds a Phantom actor; the setter then builds
            // the turn cells.
            Phantom =
                GameState
                    .Instance
                    .Actors
                    .FirstOrDefault(a => a is CatchThePhantom.Core.Actors.Phantom)
                    as Phantom;
        }

        var axisAngle = GameState.Instance.CurrentPlayerAxisRotation;
        GetComponentInChildren<PhantomTurnsController>()
            .RotateAllChild(axisAngle);

        if (Phantom != null)
        {
            // Reverses the history and takes up to six entries, so slot Previous0 shows the last
            // entry of HistoryTrace; slots beyond the trace count keep what they showed before.
            var trace =
                Phantom
                    .HistoryTrace
                    .Reverse()
                    .Take(6);
            var i = 0;
            foreach (var card in trace)
            {
                SetItem(i++, card.UsedCard, axisAngle);
            }
        }

        var roundsTill = transform.FindChild("TillArrival");
        // Resetting the rotation before Rotate makes the angle absolute instead of adding to the
        // previous frame's turn.
        roundsTill.transform.localRotation = new Quaternion();
        roundsTill.transform.Rotate(Vector3.forward, axisAngle);

        var roundsTillVal = GameState.Instance.RoundsUntilPhantomIsVisible;
        // The text is black for values below -1 and red from -1 up.
        if (roundsTillVal < -1)
        {
            roundsTill.gameObject.GetComponent<Text>().color = Color.black;
        }
        else
        {
            roundsTill.gameObject.GetComponent<Text>().color = Color.red;
        }
        roundsTill.gameObject.GetComponent<Text>().text = roundsTillVal.ToString();

        var round = transform.FindChild("Round");
        round.gameObject.GetComponent<Text>().text =
            GameState.Instance.CurrentRoundHumanReadable.ToString();
        round.transform.localRotation = new Quaternion();
        round.transform.Rotate(Vector3.forward, axisAngle);
    }

    /// <summary>
    /// Finds child Previous{index}, turns it to the angle, colours it by ticket name and swaps the
    /// sprite of its inner Image child; missing children and unmatched names leave the slot as it
    /// was.
    /// </summary>
    private void SetItem(int index, TransportTicket ticket, float angle = 0) {
        var tr = transform.FindChild("Previous" + index);

        if (tr == null)
        {
            return;
        }

        tr.transform.localRotation = new Quaternion();
        tr.transform.Rotate(Vector3.forward, angle);

        if (tr == null || tr.transform.GetComponent<Image>() == null) {
            return;
        }

        var image = tr.transform.GetComponent<Image>();
        var inner = tr.transform.FindChild("Image");
        switch (ticket.Name)
        {
            case "Bus":
                image.color = Color.yellow;
                if (inner != null &&
                    inner.transform.GetComponent<Image>() != null)
                {
                    inner.transform.GetComponent<Image>().sprite = Bus;
                }
                break;
            case "Tram":
                image.color = Color.red;
                if (inner != null &&
                    inner.transform.GetComponent<Image>() != null)
                {
                    inner.transform.GetComponent<Image>().sprite = Tram;
                }
                break;
            case "Taxi":
                image.color = Color.green;
                if (inner != null &&
                    inner.transform.GetComponent<Image>() != null)
                {
                    inner.transform.GetComponent<Image>().sprite = Taxi;
                }
                break;
            // The Ship ticket uses the Boat sprite.
            case "Ship":
                image.color = Color.blue;
                if (inner != null &&
                    inner.transform.GetComponent<Image>() != null)
                {
                    inner.transform.GetComponent<Image>().sprite = Boat;
                }
                break;
            case "Train":
                image.color = Color.white;
                if (inner != null &&
                    inner.transform.GetComponent<Image>() != null)
                {
                    inner.transform.GetComponent<Image>().sprite = Train;
                }
                break;
            case "Inkognito":
                image.color = new Color(0.4f, 0.4f, 0.4f);
                if (inner != null &&
                    inner.transform.GetComponent<Image>() != null)
                {
                    inner.transform.GetComponent<Image>().sprite = Black;
                }
                break;
        }
    }

    /// <summary>
    /// Rounds the player rotation and drops its remainder modulo 90, but a remainder over 45 gives
    /// 90: 30 gives 0, and 60 gives 90.
    /// </summary>
    int GetAxisAngle()
    {
        var playerRot = Mathf.RoundToInt(
            GameState.Instance.CurrentPlayerRotation);
        var mod = playerRot % 90;
        var angle = playerRot - mod;
        if (mod > 45)
            angle = 90;
        return angle;
    }
}
