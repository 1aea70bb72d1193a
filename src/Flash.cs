/*
 * Plays a short additive flash: a sprite that grows and fades, plus an optional halo over a
 * slightly larger range. Update sets obsolete once progress passes 1, about a third of a second
 * in, and Reset restores the starting values.
 */
using UnityEngine;

public class Flash : FContainer
{
    public float progress;
    public bool obsolete;
    public bool showHalo;

    private FSprite _flash;
    private FSprite _halo;
    public float size;

    private float _baseAlphaFlash = 0.5f;
    private float _baseAlphaHalo = 0.75f;

    public Flash()
    {
        _flash = new FSprite("Particles/Flash");
        _flash.scale = 4;
        _flash.shader = FShader.Additive;

        AddChild(_flash);

        _halo = new FSprite("Particles/Halo");
        _halo.shader = FShader.Additive;

        AddChild(_halo);

        Reset();
    }

    public void Reset()
    {
        obsolete = false;
        progress = 0;
        size = 1;

        _flash.alpha = _baseAlphaFlash;

        showHalo = false;
        _halo.isVisible = showHalo;
        _halo.alpha = _baseAlphaHalo;
    }

    public void Update(float time)
    {
        progress += time * 3;
        // With size 1 and progress 0.5, alpha is 0.25 and the scale eases out cubically from 10
        // toward 15.
        _flash.alpha = _baseAlphaFlash - (progress * _baseAlphaFlash);
        _flash.scale = NMMath.Lerp_ease(10 * size, 15 * size, progress, EaseMethods.easeMethodOutCubic);

        if (showHalo)
        {
            _halo.isVisible = showHalo;
            _halo.alpha = _baseAlphaHalo - (progress * _baseAlphaHalo) * 1;
            _halo.scale = NMMath.Lerp_ease(12 * size, 15.5F * size, progress, EaseMethods.easeMethodOutCubic);
        }

        if (progress > 1)
        {
            obsolete = true;
        }
    }

    /// <summary>
    /// Tints only the flash sprite; the halo keeps its own color.
    /// </summary>
    public Color color { set { _flash.color = value; } }
}
