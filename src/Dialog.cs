/*
 * A base container for dialogs that animate in and out. Show and Hide capture the current
 * position, scale and alpha as the base and set the Opening or Closing state. HandleUpdate runs on
 * every Futile update while the dialog is on stage; it advances progress, applies the chosen
 * animation eased with EaseInOutBack, and fades an optional darkening backdrop. When progress
 * reaches 1, it raises DialogOpened or DialogClosed and returns to Idle.
 */
using UnityEngine;

public class Dialog : FContainer
{
    public delegate void DialogEventHandler(Dialog dialog);
    public event DialogEventHandler DialogOpened;
    public event DialogEventHandler DialogClosed;

    public string dialogId;

    protected float _baseX;
    protected float _baseY;
    protected float _baseScale;
    protected float _baseAlpha;

    protected float _width;
    protected float _height;

    /// <summary>
    /// Opening and Closing select the animation direction in HandleUpdate; Idle means nothing is
    /// animating.
    /// </summary>
    protected DialogStates _state =  DialogStates.Idle;

    protected DialogAnimations _animation;

    protected float _progress;

    protected object _lastPressedButtonData;

    /// <summary>
    /// When true, Show creates a full-screen backdrop behind the dialog, and HandleUpdate fades it
    /// to _darkenAlpha.
    /// </summary>
    protected bool _darkenBackground;

    protected Color _darkenColor =  Color.black;
    protected float _darkenAlpha =  0.8f;

    protected FNode _darkener;

    /// <summary>
    /// When true, the backdrop is a button so that it receives touches; otherwise it is a plain
    /// sprite.
    /// </summary>
    protected bool _darkenConsumesClicks =  true;

    /// <summary>
    /// Progress units per second, so a full animation takes 1 / 2.5 = 0.4 s.
    /// </summary>
    public float animationSpeed =  2.5f;

    public Dialog(string dialogId) {
        this.dialogId = dialogId;
    }

    public virtual void Close() {
        
    }

    override public void HandleAddedToStage()
    {
        // HandleUpdate is subscribed only while the dialog is on stage; a dialog off stage does
        // not animate.
        Futile.instance.SignalUpdate += HandleUpdate;
        
        base.HandleAddedToStage();
    }

    override public void HandleRemovedFromStage()
    {
        Futile.instance.SignalUpdate -= HandleUpdate;
        
        base.HandleRemovedFromStage();
    }

    /// <summary>
    /// Only ever shrinks: a 800-wide dialog on a 640-wide screen gets scale 0.8. Call it before
    /// Show, since Show captures scale as the base.
    /// </summary>
    protected void FitToScreenWidth(float width) {
        if(width > Futile.screen.width) {
            scale = Futile.screen.width / width;
        }
    }

    protected void FitToScreenHeight(float height) {
        if(height > Futile.screen.height) {
            scale = Futile.screen.height / height;
        }
    }

    public virtual void Show(DialogAnimations animation) {
        if(this._darkenBackground) {
            if(_darkenConsumesClicks) {
                var button = new FButton("Blank");
                // Oversized backdrop: three screen widths by six screen heights.
                button.sprite.width = Futile.screen.width * 3f;
                button.sprite.height = Futile.screen.height * 6f;
                button.sprite.color = _darkenColor;
                _darkener = button;
            }
            else {
                FSprite sprite = new FSprite("Blank");
                sprite.width = Futile.screen.width * 3f;
                sprite.height = Futile.screen.height * 6f;
                sprite.color = _darkenColor;
                _darkener = sprite;
            }
            _darkener.alpha = 0;
            AddChild(_darkener);
            // Kept behind all dialog content.
            _darkener.MoveToBack();
        }

        _animation = animation;
        _progress = 0;
        _baseX = x;
        _baseY = y;
        _baseScale = scale;
        _baseAlpha = alpha;
        _state = DialogStates.Opening;
        // Moved far off-screen only after _baseX has been captured, so the base keeps the intended
        // position.
        x = - Futile.screen.width * 10f;

        SoundPlayer.instance.PlaySoundDelayed("Dialog_Open", 0.25f);
    }

    /// <summary>
    /// Captures the current state as the start point, so a closing animation begins wherever the
    /// dialog now is.
    /// </summary>
    public virtual void Hide(DialogAnimations animation) {
        _animation = animation;
        _progress = 0;
        _baseX = x;
        _baseY = y;
        _baseScale = scale;
        _baseAlpha = alpha;
        _state = DialogStates.Closing;
        SoundPlayer.instance.PlaySoundDelayed("Dialog_Close", 0.25f);
    }

    public virtual void HandleUpdate() {
        if(_animation != DialogAnimations.None) {
            // Uses Unity's frame time and clamps at 1, so the final frame lands exactly on the end
            // pose.
            _progress += Time.deltaTime * animationSpeed;
            if(_progress >= 1) {
                _progress = 1;
            }
        }
        
        // Computed once per frame and shared by the motion and the backdrop fade. The eased value
        // can overshoot 0–1, which makes the dialog briefly pass its end pose.
        float percent = NMMath.EaseInOutBack(_progress);
        switch(_animation) {
        case DialogAnimations.Instant:
            // Forces completion, so the finish block below runs on the same frame.
            _progress = 1f;
            break;
        case DialogAnimations.SlideLeft:
            if(_state == DialogStates.Opening) {
                x = NMMath.Lerp(_baseX - Futile.screen.width, _baseX, percent);
            }
            else {
                x = NMMath.Lerp(_baseX, _baseX - Futile.screen.width, percent);
            }
            y = _baseY;
            break;
        case DialogAnimations.SlideRight:
            if(_state == DialogStates.Opening) {
                x = NMMath.Lerp(_baseX + Futile.screen.width, _baseX, percent);
            }
            else {
                x = NMMath.Lerp(_baseX, _baseX + Futile.screen.width, percent);
            }
            y = _baseY;
            break;
        case DialogAnimations.SlideUp:
            x = _baseX;
            if(_state == DialogStates.Opening) {
                y = NMMath.Lerp(_baseY - Futile.screen.height, _baseY, percent);
            }
            else {
                y = NMMath.Lerp(_baseY, _baseY - Futile.screen.height, percent);
            }
            break;
        case DialogAnimations.SlideDown:
            x = _baseX;
            if(_state == DialogStates.Opening) {
                y = NMMath.Lerp(_baseY + Futile.screen.height, _baseY, percent);
            }
            else {
                y = NMMath.Lerp(_baseY, _baseY + Futile.screen.height, percent);
            }
            break;
        case DialogAnimations.GrowShrink:
            x = _baseX;
            y = _baseY;
            if(_state == DialogStates.Opening) {
                scale = NMMath.Lerp(0f, _baseScale, percent);
            }
            else {
                scale = NMMath.Lerp(_baseScale, 0f, percent);
            }
            break;
        case DialogAnimations.GrowShrinkAlpha:
            x = _baseX;
            y = _baseY;
            if(_state == DialogStates.Opening) {
                scale = NMMath.Lerp(0.6f, _baseScale, percent);
                alpha = NMMath.Lerp(0f, _baseAlpha, percent);
            }
            else {
                scale = NMMath.Lerp(_baseScale, 0.6f, percent);
                alpha = NMMath.Lerp(_baseAlpha, 0f, percent);
            }
            break;
        }
        if(_darkenBackground) {
            switch(_state) {
            case DialogStates.Opening:
                _darkener.alpha = NMMath.Lerp(0f, _darkenAlpha, percent);
                break;
            case DialogStates.Closing:
                _darkener.alpha = NMMath.Lerp(_darkenAlpha, 0f, percent);
                break;
            }
        }
        // Finishes the animation once. The backdrop is removed before Closed is raised, and
        // switching to None/Idle makes later frames leave the dialog untouched.
        if(_animation != DialogAnimations.None && _progress >= 1) {
            switch(_state) {
            case DialogStates.Opening:
                Opened();
                break;
            case DialogStates.Closing:
                if(_darkener != null) {
                    _darkener.RemoveFromContainer();
                    _darkener = null;
                }
                Closed();
                break;
            }
            _animation = DialogAnimations.None;
            _state = DialogStates.Idle;
        }
    }

    public virtual void StartShow() {
        
    }

    public virtual void StartRemove() {

    }

    public virtual void Opened() {
        // DialogOpened is raised only here, so overrides must call the base to keep notifying
        // listeners.
        if(DialogOpened != null) {
            DialogOpened(this);
        }
    }

    public virtual void Closed() {
        if(DialogClosed != null) {
            DialogClosed(this);
        }
    }

    public object lastPressedButtonData {
        get {return _lastPressedButtonData;}
    }
}
