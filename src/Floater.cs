/*
 * Animates a "+1" shadowed label through four states: it pops in with an elastic scale over half a
 * second, holds for lifeTime seconds, then fades and shrinks over a quarter second before reaching
 * Done. It rises 15 units per second in every state, and Reset restores the starting values so the
 * label can run again.
 */
using UnityEngine;

public class Floater : FLabelShadow
{
    private FloaterStates _state;
    private float _progress;

    public float baseScale;
    public float lifeTime;
    public uint multiplier = 1;
    
    private Color color1 = Color.white;
    private Color color2 = RXColor.GetColorFromHex(0xFF7A03);

    public Floater() : base("Font_Big", "+1")
    {
        shadowAlpha = 0.3F;

        shadowOffsetX = 2;
        shadowOffsetY = -2;

        Reset();
    }

    public void Reset()
    {
        _progress = 0;

        baseScale = 0.75F;

        scale = baseScale;
        alpha = 1;
        lifeTime = 0.5F;

        _state = FloaterStates.Appearing;
    }

    public void Kill()
    {
        // Shortens the run. While appearing, a zero lifeTime makes Floating end on its first
        // update. While floating, fading starts now. In Disappearing or Done, nothing changes.
        if (_state == FloaterStates.Appearing)
        {
            lifeTime = 0;
        }
        else if (_state == FloaterStates.Floating)
        {
            _state = FloaterStates.Disappearing;
            _progress = 0;
        }

    }

    public void Update(float time)
    {
        y += time * 15;

        // The color cycles from white to orange twice per unit of _progress and restarts whenever
        // _progress resets at a state change; at 0.25 it is halfway between.
        color = Color.Lerp(color1, color2, RXMath.Mod(_progress * 2, 1));

        if (_state == FloaterStates.Appearing)
        {
            _progress += time * 2;
            scale = baseScale * NMMath.EaseOutElastic(_progress);

            if (_progress >= 1)
            {
                _progress = 0;
                _state = FloaterStates.Floating;
            }
        }
        else if (_state == FloaterStates.Floating)
        {
            _progress += time;
            if (_progress >= lifeTime)
            {
                _progress = 0;
                _state = FloaterStates.Disappearing;
            }
        }
        else if (_state == FloaterStates.Disappearing)
        {
            _progress += time * 4;
            alpha = 1 - _progress;
            scale -= time * 6;
            scale = Mathf.Clamp01(scale);
            
            if (_progress >= 1)
            {
                _progress = 0;
                _state = FloaterStates.Done;
            }
        }
    }

    public FloaterStates state { get { return _state; } }
    public float progress { get { return _progress; } }

}
