/*
 * Shows a floating pickup sprite with a shadow below it. Reset picks the artwork from the powerup
 * type, and Update bobs the sprite around its base height.
 */
using UnityEngine;

public class Powerup : FContainer
{
	private FSprite _shadow;
	private FSprite _powerup;
	private PowerupTypes _powerupType;
	private float _progress;
	public Cube cube;
	
	public Powerup() : base()
	{
		_powerup = new FSprite("Powerup_Score");
		_powerup.y = 40;
		AddChild(_powerup);
		
		_shadow = new FSprite("Ball_Shadow");
		_shadow.y = 17;
		_shadow.alpha = 0.5f;
		_shadow.scale = 0.7f;
		AddChild(_shadow);
	}
	
	public void Reset(PowerupTypes type, int layerId)
	{
		_powerupType = type;
		
		switch(_powerupType)
		{
		case PowerupTypes.Score:
			//Calculate a repeating sequence score value
			int id = layerId / Defines.SECTION_SIZE;
			if(id % 5 == 1)
				_powerup.SetElementByName("Powerup_Score2");
			else
				_powerup.SetElementByName("Powerup_Score");
			break;
		case PowerupTypes.Path:
			_powerup.SetElementByName("Powerup_Path");
			break;
		case PowerupTypes.Deadends:
			_powerup.SetElementByName("Powerup_Deadends");
			break;
		case PowerupTypes.Fill:
			_powerup.SetElementByName("Powerup_Fill");
			break;
		}
	}
	
	public void Update(float time)
	{
		_progress += time * 2;
		// Bobs the sprite 5 units above and below its base height of 40, at two radians per
		// second.
		_powerup.y = 40 + Mathf.Sin(_progress) * 5;
	}
	
	public PowerupTypes powerupType{get{return _powerupType;}}
}
