/*
 * Sprite that, after Move and an optional delay, flies under constant downward acceleration. The
 * caller must call Update every frame with the elapsed time.
 */
using UnityEngine;

public class GravitySprite : FSprite
{
	private float _xSpeed;
	private float _ySpeed;
	private float _rotationSpeed;

	private bool _moving;
	private float _moveDelay;

	public float gravity = 1500f;

	public GravitySprite(string elementName) : base(elementName)
	{

	}

	public void Move(float xSpeed, float ySpeed, float rotationSpeed, float delay = 0)
	{
		_moving = true;
		_xSpeed = xSpeed;
		_ySpeed = ySpeed;
		_rotationSpeed = rotationSpeed;
		_moveDelay = delay;
	}

	public virtual void Update(float time)
	{
		if (_moving)
		{
			if (_moveDelay > 0)
			{
				_moveDelay -= time;
			}
			else
			{
				// Speed is updated before position. With gravity 1500 and a 0.02 s step, ySpeed
				// drops by 30 before y moves.
				_ySpeed -= gravity * time;

				this.x += _xSpeed * time;
				this.y += _ySpeed * time;
				this.rotation += _rotationSpeed * time;
			}
		}
	}

	public float ySpeed { get { return _ySpeed; } }
}
