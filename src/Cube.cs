/*
 * Represents one cube in a layered grid: it tracks its grid position and animates its color blinks
 * and shifts, its scale-in appearance and its bump offset, all advanced by Update each frame.
 * Bounce, decoration and power-up sprites come from static object pools shared by every cube, sit
 * in the shared decorationLayer rather than under the cube, and go back to their pools on CleanUp,
 * Reset or the matching Remove/Collect call. Any change that affects drawing calls
 * cubeRow.MakeDirty so the owning row can redraw.
 */
using System;
using UnityEngine;

public class Cube : FContainer 
{
	public int cubeId;
	public int layerId;
	public int cubeX;	// column
	public int cubeY;	// row
	public float cubeRowStartX;
	
	/// <summary>
	/// Set from the atlas source rect in the constructor; the width is one less than the sprite's
	/// width.
	/// </summary>
	float _cubeWidth;
	float _cubeHeight;

	Color _colorCurrent;
	/// <summary>
	/// The color a blink starts from and a shift ends on; _colorCurrent is what is shown and
	/// reported by the color property.
	/// </summary>
	Color _colorBase;
	bool _colorShifting;
	float _colorShiftDelay;
	float _colorShiftProgress;
	Color _colorShiftStart;
	Color _colorShiftEnd;
	
	bool _colorBlinking;
	float _colorBlinkDelay;
	float _colorBlinkProgress;
	Color _colorBlink;

	bool _appearing;
	float _appearingDelay;
	float _appearingProgress;

	public CubeStates state;
	float _progress;

	/// <summary>
	/// The atlas elements are static, so only the first constructed cube looks them up and later
	/// cubes reuse them.
	/// </summary>
	public Cube()
	{
		var normalElement = Futile.atlasManager.GetElementWithName("Cube");
		_cubeWidth = normalElement.sourceRect.width-1;
		_cubeHeight = normalElement.sourceRect.height;
		_shadowOn = false;

		if(_normalElement == null) _normalElement = Futile.atlasManager.GetElementWithName("Cube");
		if(_shadowElement == null) _shadowElement = Futile.atlasManager.GetElementWithName("Cube_Shadow");
	}

	/// <summary>
	/// Captured when a bump starts and written back to x and y when it ends.
	/// </summary>
	float _baseX;
	float _baseY;
	float _offsetY;
	float _dropSpeed;

	bool _bumping;
	BumpTypes _bumpType;
	float _bumpProgress;
	Powerup _powerup;
	FSprite _decoration;
	float _decorationY;
	bool _colorDecoration;
	FSprite _bounce;
	/// <summary>
	/// Static pools shared across all cubes; an object taken here must be returned with PutObject
	/// and its field nulled, as CleanUp does.
	/// </summary>
	static ObjectPool<Powerup> _powerups = new ObjectPool<Powerup>(delegate() { return new Powerup(); });
	static ObjectPool<FSprite> _decorations = new ObjectPool<FSprite>(delegate() { return new FSprite("Tree_Summer"); });
	static ObjectPool<FSprite> _bounces = new ObjectPool<FSprite>(delegate() { return new FSprite("Bounce"); });

	public bool path;
	public bool unreachable;

	public bool deadend;
	public int deadendHeight;

	public Color defaultColor;
	public Color bounceColor;

	static FAtlasElement _normalElement;
	static FAtlasElement _shadowElement;

	bool _shadowOn;

	public static FContainer decorationLayer;

	public CubeRow cubeRow;

	/// <summary>
	/// Decorations, power-ups and bounces sit in the shared decorationLayer, not under the cube,
	/// so they must be attached separately.
	/// </summary>
	public void AddedToStage()
	{
		// Does nothing while decorationLayer is null.
		if(_decoration != null)
			if(decorationLayer != null) decorationLayer.AddChild(_decoration);

		if(_powerup != null)
			if(decorationLayer != null) decorationLayer.AddChild(_powerup);

		if(_bounce != null)
			if(decorationLayer != null) decorationLayer.AddChild(_bounce);
	}

	/// <summary>
	/// Attachments go back to their pools before the base stage handler runs, so adding the cube to
	/// the stage again does not bring them back.
	/// </summary>
	public void RemovedFromStage()
	{
		CleanUp();
		HandleRemovedFromStage();
	}

	public void Destroy()
	{

	}

	/// <summary>
	/// For the power-up, its back reference to this cube is cleared as well as the field.
	/// </summary>
	void CleanUp()
	{
		if(_bounce != null)
		{
			_bounce.RemoveFromContainer();
			_bounces.PutObject(_bounce);
			_bounce = null;
		}


		if(_decoration != null)
		{
			_decoration.RemoveFromContainer();
			_decorations.PutObject(_decoration);
			_decoration = null;
		}
			
		if(_powerup != null)
		{
			_powerup.RemoveFromContainer();
			_powerups.PutObject(_powerup);
			_powerup.cube = null;
			_powerup = null;
		}
	}

	/// <summary>
	/// Clears grid position, flags, animations and attachments for reuse. layerId, the colors and
	/// the shadow flag are left as they are.
	/// </summary>
	public void Reset()
	{
		cubeId = -1;

		cubeX = -1;
		cubeY = -1;
		_offsetY = 0;
		_bumping = false;
		path = false;
		deadend = false;
		unreachable = false;

		CleanUp();

		_colorShifting = false;
		_colorBlinking = false;
		_appearing = false;
		scale = 1;
		_colorDecoration = false;
		isVisible = true;

		state = CubeStates.Idle;
	}

	/// <summary>
	/// Only sets up the sprite; it joins decorationLayer through AddedToStage. While it exists,
	/// isBounce is true, so the next Bump uses the Super type.
	/// </summary>
	public void AddBounce()
	{
		_bounce = _bounces.GetObject();
		_bounce.color = Color.white;
		_bounce.alpha = 0.7f;
		_bounce.x = x;
		_bounce.y = y;
	}

	public void RemoveBounce()
	{
		if(_bounce != null)
		{
			_bounce.RemoveFromContainer();
			_bounces.PutObject(_bounce);
			_bounce = null;
		}
	}

	/// <summary>
	/// On Low quality the four chip types are skipped and no decoration is made. Trees and the
	/// pillar anchor at their bottom edge and are raised by a fixed amount. Chips are centered and
	/// tinted with the current color, which later color changes keep updating.
	/// </summary>
	public void AddDecoration(DecorationTypes type)
	{
		if(Settings.instance.qualityLevel == QualityLevel.Low)
		{
			if(type == DecorationTypes.Chip1) return;
			if(type == DecorationTypes.Chip2) return;
			if(type == DecorationTypes.Chip3) return;
			if(type == DecorationTypes.Chip4) return;
		}

		_decoration = _decorations.GetObject();
		_decorationY = 0;

		switch(type)
		{
		case DecorationTypes.Tree_Summer:
			_decoration.SetElementByName("Tree_Summer");
			_decoration.anchorY = 0;
			_decorationY = 10;
			_decoration.color = Color.white;
			_colorDecoration = false;
			break;

		case DecorationTypes.Tree_Autum:
			_decoration.SetElementByName("Tree_Autum");
			_decoration.anchorY = 0;
			_decorationY = 10;
			_decoration.color = Color.white;
			_colorDecoration = false;
			break;

		case DecorationTypes.Tree_Fall:
			_decoration.SetElementByName("Tree_Fall");
			_decoration.anchorY = 0;
			_decorationY = 10;
			_decoration.color = Color.white;
			_colorDecoration = false;
			break;

		case DecorationTypes.Tree_Winter:
			_decoration.SetElementByName("Tree_Winter");
			_decoration.anchorY = 0;
			_decorationY = 10;
			_decoration.color = Color.white;
			_colorDecoration = false;
			break;

		case DecorationTypes.Pillar:
			_decoration.SetElementByName("Pillar");
			_decoration.anchorY = 0;
			_decorationY = 4;
			_decoration.color = Color.white;
			_colorDecoration = false;
			break;

		case DecorationTypes.Chip1:
			_decoration.SetElementByName("Decoration1");
			_decoration.anchorY = 0.5f;
			_decorationY = 0;
			_decoration.color = _colorCurrent;
			_colorDecoration = true;
			break;

		case DecorationTypes.Chip2:
			_decoration.SetElementByName("Decoration2");
			_decoration.anchorY = 0.5f;
			_decorationY = 0;
			_decoration.color = _colorCurrent;
			_colorDecoration = true;
			break;

		case DecorationTypes.Chip3:
			_decoration.SetElementByName("Decoration3");
			_decoration.anchorY = 0.5f;
			_decorationY = NMRandom.Range(-5, 10);
			_decoration.color = _colorCurrent;
			_colorDecoration = true;
			break;

		case DecorationTypes.Chip4:
			_decoration.SetElementByName("Decoration4");
			_decoration.anchorY = 0.5f;
			_decorationY = 0;
			_decoration.color = _colorCurrent;
			_colorDecoration = true;
			break;
		}

		_decoration.x = x;
		_decoration.y = y + _decorationY;

		// The sprite is added to decorationLayer immediately only when the cube is already on the
		// stage; otherwise AddedToStage attaches it.
		if(_stage != null)
		{
			decorationLayer.AddChild(_decoration);
		}
	}

	public void RemoveDecoration()
	{
		if(_decoration != null)
		{
			_decoration.RemoveFromContainer();
			_decorations.PutObject(_decoration);
			_decoration = null;
		}
	}

	/// <summary>
	/// As with AddBounce, the power-up reaches decorationLayer only through AddedToStage.
	/// </summary>
	public void AddPowerUp(PowerupTypes type)
	{
		_powerup = _powerups.GetObject();
		_powerup.Reset(type, layerId);
		_powerup.cube = this;
		_powerup.x = x;
		_powerup.y = y;
	}

	public void CollectPowerup()
	{
		if(_powerup != null)
		{
			_powerup.RemoveFromContainer();
			_powerups.PutObject(_powerup);
			_powerup.cube = null;
			_powerup = null;
		}
	}

	/// <summary>
	/// Each run of Defines.SECTION_SIZE layers shares one of five palette entries, cycling. The
	/// last layer of a run blends 50/50 with the next run's entry. With a size of 10, layer 9 mixes
	/// entries 0 and 1, layer 12 is entry 1 alone, and layer 49 mixes entry 4 with entry 0, because
	/// 5 % 5 wraps around.
	/// </summary>
	public void CalcDefaultColor()
	{
		int color0 = layerId / Defines.SECTION_SIZE;
		int color1 = (layerId + 1) / Defines.SECTION_SIZE;

		switch(color0 % 5)
		{
		case 0: defaultColor = RXColor.GetColorFromHex(0xBDF42B); break;
		case 1: defaultColor = RXColor.GetColorFromHex(0xFCE03F); break;
		case 2: defaultColor = RXColor.GetColorFromHex(0xFC973F); break;
		case 3: defaultColor = RXColor.GetColorFromHex(0x00E9F7); break;
		case 4: defaultColor = RXColor.GetColorFromHex(0xE3AFF7); break;
		}

		if(color0 != color1)
		{
			switch(color1 % 5)
			{
			case 0: defaultColor = Color.Lerp(defaultColor, RXColor.GetColorFromHex(0xBDF42B), 0.5f); break;
			case 1: defaultColor = Color.Lerp(defaultColor, RXColor.GetColorFromHex(0xFCE03F), 0.5f); break;
			case 2: defaultColor = Color.Lerp(defaultColor, RXColor.GetColorFromHex(0xFC973F), 0.5f); break;
			case 3: defaultColor = Color.Lerp(defaultColor, RXColor.GetColorFromHex(0x00E9F7), 0.5f); break;
			case 4: defaultColor = Color.Lerp(defaultColor, RXColor.GetColorFromHex(0xE3AFF7), 0.5f); break;
			}
		}
	}

	/// <summary>
	/// A non-instant change starts from whatever is currently shown, so a color reached mid-blink
	/// becomes the start. After the delay, the shift runs at 5 per second, taking 0.2 s.
	/// </summary>
	public void SetColor(Color c, bool instant = true, float delay = 0)
	{
		if(instant)
		{
			_colorBase = c;
			_colorCurrent = c;

			if(_decoration != null && _colorDecoration) _decoration.color = c;
		}
		else
		{
			_colorShifting = true;
			_colorShiftProgress = 0;
			_colorShiftDelay = delay;
			_colorBase = _colorCurrent;

			_colorShiftStart = _colorBase;
			_colorShiftEnd = c;
		}
	}

	/// <summary>
	/// The row is dirtied only when the flag actually changes.
	/// </summary>
	public void SetShadow(bool on)
	{
		if(on && !_shadowOn)
		{
			_shadowOn = true;
			if(cubeRow != null) cubeRow.MakeDirty();
		}
		if(!on && _shadowOn)
		{
			_shadowOn = false;
			if(cubeRow != null) cubeRow.MakeDirty();
		}
	}

	/// <summary>
	/// Progress runs at 2.5 per second, so a blink lasts 0.4 s after its delay. Its lerp starts
	/// from _colorBase.
	/// </summary>
	public void BlinkColor(Color c, float delay = 0)
	{
		_colorBlinking = true;
		_colorBlink = c;
		_colorBlinkProgress = 0;
		_colorBlinkDelay = delay;
	}

	public void Appear(float delay = 0)
	{
		_appearing = true;
		_appearingDelay = delay;
		_appearingProgress = 0;
		scale = 0;
		isVisible = true;
	}

	/// <summary>
	/// A call made while a bump is running is ignored; the bump type is fixed when the bump starts.
	/// </summary>
	public void Bump()
	{
		if(!_bumping)
		{
			_baseX = x;
			_baseY = y;
			
			_bumping = true;
			_bumpProgress = 0;
			_bumpType = isBounce ? BumpTypes.Super : BumpTypes.Normal;
		}
	}

	void MakeRowDirty()
	{
		if(cubeRow != null) cubeRow.MakeDirty();
	}

	/// <summary>
	/// Blink runs before shift. In a frame where both are active, the shift overwrites
	/// _colorCurrent with _colorBase.
	/// </summary>
	public void Update(float time)
	{	
		if(_powerup != null) _powerup.Update(time);

		if(_colorBlinking)
		{
			if(_colorBlinkDelay > 0) { _colorBlinkDelay -= time; }

			else {

				_colorBlinkProgress += 2.5f * time;

				_colorCurrent = Color.Lerp(_colorBase, _colorBlink, NMMath.C_curve(_colorBlinkProgress));
				if(_decoration != null && _colorDecoration) _decoration.color = _colorCurrent;

				if(_colorBlinkProgress >= 1) { _colorBlinking = false; }

				MakeRowDirty();

			}
		}

		if(_colorShifting)
		{
			if(_colorShiftDelay > 0) { _colorShiftDelay -= time; }

			else {
				_colorShiftProgress += 5 * time;
				
				_colorBase = Color.Lerp(_colorShiftStart, _colorShiftEnd, _colorShiftProgress);
				
				if(_colorShiftProgress >= 1) { _colorShifting = false; _colorBase = _colorShiftEnd; }

				_colorCurrent = _colorBase;

				if(_decoration != null && _colorDecoration) _decoration.color = _colorCurrent;

				MakeRowDirty();
			}
		}

		if(_appearing)
		{
			if(_appearingDelay > 0) { _appearingDelay -= time; }

			else {
				_appearingProgress += 5 * time;
				
				// The OutBack ease can take the scale past 1 before it settles. The final frame
				// forces it to exactly 1.
				scale = NMMath.Lerp_ease(0, 1, _appearingProgress, EaseMethods.easeMethodOutBack);
				
				if(_appearingProgress >= 1) { _appearing = false; scale = 1; }
			}
		}

		if(_bumping)
		{
			switch(_bumpType)
			{
			case BumpTypes.Normal:
				_bumpProgress += 5 * time;

				// Normal bump: 0.2 s of half a sine wave. The offset goes 0, then -5 at progress
				// 0.5, then back to 0.
				_offsetY = -Mathf.Sin(_bumpProgress * Mathf.PI ) * 5;
				break;
				
			case BumpTypes.Super:
				_bumpProgress += 1.5f * time;

				// Super bump: progress runs at 1.5 per second, about 0.67 s, covering 2.5 sine
				// periods. The sine is scaled by NMMath.Lerp(20, 0, progress); at progress 0.1 the
				// sine term is sin(0.5π) = 1.
				_offsetY = Mathf.Sin(_bumpProgress * Mathf.PI * 5 ) * NMMath.Lerp(20, 0, _bumpProgress);
				break;
			}
				
			// The cube's own x and y are not moved during a bump; the motion is exposed through
			// offsetY.
			if(_bumpProgress >= 1)
			{
				x = _baseX;
				y = _baseY;
				
				_offsetY = 0;
				_bumping = false;
			}
			
			// The row is dirtied every bumping frame, including the frame that ends the bump.
			MakeRowDirty();
		}

		// The bounce and the decoration follow the bump offset, and the decoration keeps its own
		// vertical lift. The power-up is not repositioned here.
		if(_bounce != null)
		{
			_bounce.y = y + _offsetY;
		}

		if(_decoration != null)
		{
			_decoration.y = y + _offsetY + _decorationY;
		}
	}

	public float offsetY
	{
		get { return _offsetY; }
	}

	public Color color
	{
		get { return _colorCurrent; }
	}

	public bool shadowOn
	{
		get { return _shadowOn; }
	}

	public bool isBounce
	{
		get { return _bounce != null; }
	}

	public bool hasDecoration
	{
		get { return _decoration != null; }
	}

	public Powerup powerup
	{
		get { return _powerup; }
	}

	public float width
	{
		get { return _cubeWidth; }
	}

	public float height
	{
		get { return _cubeHeight; }
	}
}
