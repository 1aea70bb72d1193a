/*
 * Draws and animates the player's ball as it hops between cubes, and colors the ball and the cubes
 * it lands on from a BallInfo. The container follows the current cube, while the ball and shine
 * sprites carry the hop offset relative to it. The caller runs Reset, MoveToCube for the start,
 * then JumpToCube and Land for each hop, and drives Jumping through offsetFrac. JumpOff starts a
 * self-timed losing hop followed by a fall. Each landing advances the color progress that
 * CalcColor turns into ball and path colors, and raises powerupCollected for a cube's powerup.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ball : FContainer
{
	public delegate void BallPowerupHandler(Powerup powerup);
	public event BallPowerupHandler powerupCollected;

	static private float SHADOW_ALPHA = 0.5f;

	private FSprite _shadow;
	private FWipeSprite _ball;
	private FSprite _shine;

	private BallInfo _ballInfo;

	private Cube _cubeSource;
	private Cube _cube;

	public BallStates state;
	private float _progress;
	private float _jumpHeight;
	private float _speedModifier;

	/// <summary>
	/// This is captured at construction. JumpToCube scales arcs from it, while JumpOff uses the
	/// sprite's current height.
	/// </summary>
	private float _normalBallHeight;
	private float _jumpOffDestX;
	private float _jumpOffDestY;
	private float _jumpOffSpeedY;

	private float _colorProgress;
	public BallColorMode ballColorMode;

	public Ball()
	{
		_shadow = new FSprite("Ball_Shadow");
		_shadow.alpha = SHADOW_ALPHA;
		AddChild(_shadow);

		_ball = new FWipeSprite("Balls/Ball");
		_ball.anchorY = 0f;
		_ball.color = RXColor.GetColorFromHex(0xFF8080);
		AddChild(_ball);

		_normalBallHeight = _ball.height;

		_shine = new FSprite("Balls/Ball_Shine");
		_shine.anchorY = 0f;
		AddChild(_shine);
	}

	public void Reset(BallInfo ballInfo)
	{
		_ballInfo = ballInfo;
		
		_cubeSource = null;
		_cube = null;

		_ball.x = 0f;
		_ball.y = 0f;

		_shine.x = 0f;
		_shine.y = 0f;

		_ball.SetElementByName(ballInfo.element);
		_shine.SetElementByName(ballInfo.elementShine);

		_shadow.x = 0f;
		_shadow.y = 0f;
		_shadow.alpha = SHADOW_ALPHA;

		_colorProgress = 0f;
		ballColorMode = BallColorMode.Normal;
		UpdateColor();

		state = BallStates.Idle;
	}

	public void WipeBallBottom(float amount)
	{
		_ball.wipeBottomAmount = amount;
	}

	public void MoveToCube(Cube cube)
	{
		_cube = cube;
		_cube.SetColor(GetCubeColor(), true, 0f);
	}
	
	/// <summary>
	/// A current cube must already exist, from MoveToCube or an earlier jump, because the source
	/// cube's isBounce is read. Bounce cubes raise the arc from 0.65 to 2 ball heights.
	/// </summary>
	public void JumpToCube(Cube cube)
	{
		_cubeSource = _cube;
		_cube = cube;
		
		state = BallStates.Jumping;
		_progress = 0f;
		_speedModifier = 1f;
		_jumpHeight = _normalBallHeight * 0.65f;

		if (_cubeSource.isBounce)
		{
			_jumpHeight = _normalBallHeight * 2f;
		}
	}

	/// <summary>
	/// Target offsets are 40 per x step and 60 per y step. Off a bounce cube they are scaled by 1.8
	/// and 2, and the hop speed is halved. The vertical speed of -700 is used only in the fall
	/// after the hop.
	/// </summary>
	public void JumpOff(int dirX, int dirY)
	{
		_cubeSource = _cube;

		_jumpOffDestX = dirX * 40;
		_jumpOffDestY = dirY * 60;
		_jumpOffSpeedY = -700f;
		
		if (_cubeSource.isBounce)
		{
			_jumpOffDestX *= 1.8f;
			_jumpOffDestY *= 2f;
		}

		state = BallStates.Game_Over;
		_progress = 0f;
		_speedModifier = 1f;
		_jumpHeight = _ball.height * 0.65f;

		if (_cubeSource.isBounce)
		{
			_jumpHeight = _ball.height * 2f;
			_speedModifier = .5f;
		}
	}

	private Color CalcColor(List<uint> colors, BallColorModes mode, float progress)
	{
		switch (mode)
		{
			case BallColorModes.Gradient:

				// Gradient blends neighbouring colors by the fractional part. For example,
				// progress 2.25 with three colors gives i0 = 2, i1 = 0 after wrapping, and t =
				// 0.25.
				float t = progress - (int)progress;

				// get current color offset
				int i0 = (int)RXMath.Mod(progress, colors.Count);

				// get next color, wrap.
				int i1 = RXMath.Mod(i0 + 1, colors.Count);

				return Color.Lerp(RXColor.GetColorFromHex(colors[i0]), RXColor.GetColorFromHex(colors[i1]), t);

			case BallColorModes.Pick:
				// Pick draws a new random color on every call, so repainting can change the color
				// even when progress has not moved.
				int i = NMRandom.Int(colors.Count);
				return RXColor.GetColorFromHex(colors[i]);

			case BallColorModes.Sequence:
				// Sequence steps one color for each whole unit of progress, with no blending.
				int ii = RXMath.Mod((int)progress, colors.Count);
				return RXColor.GetColorFromHex(colors[ii]);
		}

		return Color.white;
	}

	public void ProgressColor()
	{
		// Progress advances by colorSpeed on each landing, not on each frame.
		_colorProgress += _ballInfo.colorSpeed;
	}

	public void UpdateColor()
	{
		_ball.color = GetBallColor();
	}

	public Color GetBallColor()
	{
		// Locked mode shows a black ball and dims the shine to 0.1.
		if(ballColorMode == BallColorMode.Locked)
		{
			_shine.alpha = 0.1f;
			return Color.black;
		}
		return CalcColor(_ballInfo.GetBallColors(), _ballInfo.colorModeBall, _colorProgress);
	}

	public Color GetCubeColor()
	{
		// Path colors use their own list and mode, read colorOffset ahead of the ball's progress.
		return CalcColor(_ballInfo.GetPathColors(), _ballInfo.colorModePath, _colorProgress + _ballInfo.colorOffset);
	}

	public void Land()
	{
		_ball.x = 0f;
		_ball.y = 0f;

		// Color advances before the cube is recolored, so the landed cube takes the new path
		// color.
		ProgressColor();
		UpdateColor();
		_cube.SetColor(GetCubeColor(), false, 0f);
		_cube.Bump();
		if (_cube.powerup != null)
		{
			// The powerup is taken from the cube only when a handler is subscribed; with no
			// handler it stays on the cube.
			if(powerupCollected != null)
			{
				powerupCollected(_cube.powerup);
				_cube.CollectPowerup();
			}
		}

		state = BallStates.Idle;
	}

	public void Update(float time, float offsetFrac)
	{
		switch (state)
		{
			case BallStates.Idle:
				if (_cube != null)
				{
					x = _cube.x;
					y = _cube.y + 19f;
				}
				break;
			
			case BallStates.Jumping:
				if (_cube != null)
				{
					x = _cube.x;
					y = _cube.y + 19f;
				}

				_progress = offsetFrac;

				// The container already sits on the destination cube, so the ball starts at the
				// source's offset and moves to zero. A sine adds the arc, which peaks at
				// jumpHeight at progress 0.5.
				float xCube = _cubeSource.x - _cube.x;
				float yCube = _cubeSource.y - _cube.y;

				_ball.x = NMMath.Lerp_clamp_ease(xCube, 0f, _progress, EaseMethods.easeMethodLinear);
				_ball.y = NMMath.Lerp_clamp_ease(yCube, 0f, _progress, EaseMethods.easeMethodLinear) + Mathf.Sin(_progress * Mathf.PI) * _jumpHeight;

				// The shadow fades out under the source cube during the first half, then fades in
				// under the destination cube.
				if (_progress < .5f)
				{
					_shadow.x = xCube;
					_shadow.y = yCube + _cubeSource.offsetY;
					_shadow.alpha = NMMath.Lerp_clamp_ease(SHADOW_ALPHA, 0f, _progress * 2f, EaseMethods.easeMethodLinear);
				}
				else
				{
					_shadow.x = 0f;
					_shadow.y = 0f;
					_shadow.alpha = NMMath.Lerp_clamp_ease(0f, SHADOW_ALPHA, (_progress - .5f) * 2f, EaseMethods.easeMethodLinear);
				}

				break;

			case BallStates.Game_Over:

				// Progress runs at 6 per time unit, or 3 off a bounce cube. At 1/60 per frame, an
				// ordinary hop takes about 10 frames.
				_progress += time * 6f * _speedModifier;
				// Testing the previous value lets the frame that crosses 1 still finish the hop
				// and snap the container to the landing point. Frames after that fall under
				// gravity.
				if (_progress - time * 6f * _speedModifier < 1f)
				{
					if (_cube != null)
					{
						x = _cube.x;
						y = _cube.y + 17f;
					}

					_ball.x = NMMath.Lerp_clamp_ease(0f, _jumpOffDestX, _progress, EaseMethods.easeMethodLinear);
					_ball.y = NMMath.Lerp_clamp_ease(0f, _jumpOffDestY, _progress, EaseMethods.easeMethodLinear) + Mathf.Sin(_progress * Mathf.PI) * _jumpHeight;
					
					if (_progress < .5f)
					{
						_shadow.alpha = NMMath.Lerp_clamp_ease(SHADOW_ALPHA, 0f, _progress * 2f, EaseMethods.easeMethodLinear);
					}
					else
					{
						_shadow.alpha = 0f;
					}
					
					if (_progress >= 1f)
					{
						x = _cube.x + _jumpOffDestX;
						y = _cube.y + _jumpOffDestY + 17f;

						_ball.x = 0f;
						_ball.y = 0f;
					}
				}
				else
				{
					// Gravity of 2000 per time unit squared pushes the speed, which starts at
					// -700, further negative, so the ball falls faster each frame.
					_jumpOffSpeedY -= 2000f * time;
					y += _jumpOffSpeedY * time;
				}
				break;
		}

		// The shine copies the ball's offset in every state, so the highlight stays on the ball.
		_shine.x = _ball.x;
		_shine.y = _ball.y;
	}

	public BallInfo ballInfo
	{
		get { return _ballInfo; }
	}

	public Cube cubeSource
	{
		get { return _cubeSource; }
	}

	public float progress
	{
		get { return _progress; }
	}

	public Cube cube
	{
		get { return _cube; }
	}

	public float height
	{
		get	{ return _ball.height; }
	}

	public float hue
	{
		get	{ return _colorProgress; }
	}

}

/// <summary>
/// Describes one ball type: its sprite elements, unlock and usage counts, and the color lists and
/// modes that Ball reads.
/// </summary>
public class BallInfo
{
	private List<uint> _ballColors;
	private List<uint> _pathColors;

	public string ballId;
	public string element;
	public string elementShine;

	public bool unlocked;
	public int unlockedCount;

	public int used;
	public int record;

	public BallColorModes colorModeBall;
	public BallColorModes colorModePath;
	public float colorSpeed;
	public float colorOffset;

	public List<uint> GetBallColors()
	{
		return _ballColors;
	}

	public void SetBallColors(List<uint> ballColors)
	{
		// The list is stored by reference, so later changes made to it show up in the colors.
		_ballColors = ballColors;
	}

	public List<uint> GetPathColors()
	{
		return _pathColors;
	}

	public void SetPathColors(List<uint> pathColors)
	{
		_pathColors = pathColors;
	}
}
