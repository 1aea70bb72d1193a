/*
 * Shows a score label over a full-width coloured bar whose hue cycles over time. Shift moves it by
 * an offset, and Update slides a negative offset back to yBase.
 */
using UnityEngine;

public class ScoreMarker : FContainer
{
	private FLabel _label;
	private FSprite _line;
	private int _score;
	
	public float yBase;
	private float yShift;
	
	private float _progress;
	private float _saturation;
	private float _luminance;
	
	public ScoreMarker() : base()
	{
		_label = new FLabel("Font", "0");
		_label.color = Color.black;
		_label.scale = 0.5f;
		_label.alpha = 0.7f;
		_label.anchorY = 0.55f;
		
		_line = new FSprite("Blank");
		_line.width = Futile.screen.width * 2;
		
		// The bar is 3 units taller than the scaled label text, and twice the screen width so it
		// spans the screen wherever it sits.
		_line.height = _label.textRect.height*_label.scale + 3;
		_line.alpha = 0.7f;
		AddChild(_line);
		
		AddChild(_label);
	}
	
	public int score{get{return _score;}}
	
	public void Reset(string text, int score)
	{
		_score = score;
		_label.text = text;
		
		_saturation = 0.7f;
		_luminance = 0.75f;
		
		yShift = 0;
	}
	
	public void Shift(float amount)
	{
		yShift += amount;
	}
	
	public void Update(float time)
	{
		// Only a negative shift animates, returning at 500 units per second and clamped at zero; a
		// positive shift is ignored and the marker stays at yBase.
		if(yShift < 0)
		{
			yShift += time * 500;
			if(yShift > 0)
				yShift = 0;
			y = yBase + yShift;
		}else{
			y = yBase;
		}
		
		_progress += time*0.5f;
		// _progress is passed as the hue and keeps growing, half a unit per second, while
		// saturation and luminance stay fixed from Reset.
		_line.color = RXColor.ColorFromHSL(_progress, _saturation, _luminance);
	}
}
