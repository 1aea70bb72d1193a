/*
 * Draws the scrolling sky behind play: the camera's clear color, a layer of 50 twinkling stars and
 * a layer of 5 drifting clouds. Background owns both layers as child containers and attaches or
 * detaches them as sections change, so only attached layers are updated and drawn. SwitchToSection
 * starts a color blend, and Update advances it, cross-fades the layers, then moves stars and
 * clouds against offsetY for parallax. The constructor builds both layers without attaching them,
 * so clouds first appear after Reset or a switch to a section using the first color.
 */
using System.Collections.Generic;
using UnityEngine;

public class Star : FSprite
{
	public float xBase;
	public float yBase;
	public float baseAlpha;
	public float speed;

	private StarStates _state;
	private float _progress;

	public Star() : base("Background_Star")
	{
	}

	/// <summary>
	/// Size sets scale, alpha and brightness together: sizes of 0.9 and up use the bright element.
	/// Speed eases cubically from 0.01 to 0.1 with scale, so small stars drift and scroll much
	/// slower than large ones.
	/// </summary>
	public void Reset(float size)
	{
		scale = size;
		if (size >= 0.9f)
		{
			SetElementByName("Background_Star_Bright");
		}
		else
		{
			SetElementByName("Background_Star");
		}
		alpha = size;
		baseAlpha = size;
		_state = StarStates.Idle;
		// Each star waits a random 1 to 3 time units before its first dim, so the stars don't
		// twinkle in step.
		_progress = NMRandom.Range(1f, 3f);
		speed = NMMath.Lerp_ease(0.01f, 0.1f, scale, EaseMethods.easeMethodInCubic);
	}

	public void Update(float time)
	{
		// Upward drift is a fixed amount per call and does not depend on time.
		yBase += speed * 0.25f;

		switch (_state)
		{
			case StarStates.Idle:
				_progress -= time;
				if (_progress <= 0f)
				{
					_progress = 0f;
					_state = StarStates.Dimming;
				}
				break;
			case StarStates.Dimming:
				// At four times the elapsed time, each dim and each wake lasts a quarter time
				// unit, halving alpha and then restoring it.
				_progress += time * 4f;
				alpha = NMMath.Lerp(baseAlpha, baseAlpha * 0.5f, _progress);
				if (_progress >= 1f)
				{
					_state = StarStates.Waking;
					_progress = 0f;
				}
				break;
			case StarStates.Waking:
				_progress += time * 4f;
				alpha = NMMath.Lerp(baseAlpha * 0.5f, baseAlpha, _progress);
				if (_progress >= 1f)
				{
					_state = StarStates.Idle;
					_progress = NMRandom.Range(1f, 3f);
				}
				break;
		}

	}
}

public class Cloud : FSprite
{
	public int speedX;
	public float gameY;

	public Cloud() : base("Cloud_0")
	{

	}
}


public class Background : FContainer
{
	private const int _COUNT_STARS = 50;
	private const int _COUNT_CLOUDS = 5;

	private FContainer _starContainer;
	private FContainer _cloudContainer;

	private List<Star> _stars = new List<Star>();
	private List<Cloud> _clouds = new List<Cloud>();

	public float offsetY;

	private Color _startColor;
	private Color _endColor;
	private bool _colorShifting;
	private float _colorProgress;

	private int _currentSectionIdx;

	private Camera _camera;

	public Background()
	{
		_camera = Futile.instance.camera;
		_camera.backgroundColor = RXColor.GetColorFromHex(_topColors[0]);

		_starContainer = new FContainer();
		_cloudContainer = new FContainer();

		for (int i = 0; i < _COUNT_STARS; i++)
		{
			var star = new Star();
			star.Reset(NMRandom.Range(.5f, 1f));
			star.xBase = NMRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);
			star.yBase = NMRandom.Range(-Futile.screen.halfHeight, Futile.screen.halfHeight);
			_stars.Add(star);
			_starContainer.AddChild(star);
		}

		for (int i = 0; i < _COUNT_CLOUDS; i++)
		{
			var cloud = new Cloud();
			cloud.scale = 1f;
			cloud.x = NMRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);
			// Clouds are stacked evenly up the screen: with a screen height of 640, cloud 2 starts
			// at -320 + 2 * 128 = -64.
			cloud.gameY = -Futile.screen.halfHeight + i * (Futile.screen.height / _COUNT_CLOUDS);
			cloud.y = cloud.gameY + offsetY;
			cloud.speedX = 1 + NMRandom.Int(3);
			cloud.alpha = 0.65f;
			_clouds.Add(cloud);

			_cloudContainer.AddChild(cloud);
		}

		_currentSectionIdx = 0;
	}

	private static uint[] _topColors =
	{
		0x6AE5FF,
		0xD3A6FC,
		0xF8C180,
		0xC8E8FF,
		0x2B2342,
	};

	private static uint[] _bottomColors =
	{
		0x6AE5FF,
		0xD3A6FC,
		0xF8C180,
		0xC8E8FF,
		0x2B2342,
	};

	public void Reset()
	{
		offsetY = 0f;

		int i = 0;
		foreach (var cloud in _clouds)
		{
			cloud.x = NMRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);
			cloud.gameY = -Futile.screen.halfHeight + i * (Futile.screen.height / _COUNT_CLOUDS);
			cloud.y = cloud.gameY + offsetY;
			cloud.speedX = 1 + NMRandom.Int(3);
			i++;
		}


		// Reset returns to the first-color state, with stars detached and clouds attached at full
		// alpha.
		_starContainer.RemoveFromContainer();
		_starContainer.alpha = 1f;

		if (_cloudContainer.stage == null) AddChild(_cloudContainer);
		_cloudContainer.alpha = 1f;

		_camera.backgroundColor = RXColor.GetColorFromHex(_topColors[0]);
		_colorShifting = false;
		_currentSectionIdx = 0;
	}

	public void SwitchToSection(int sectionIdx)
	{
		if(sectionIdx != _currentSectionIdx)
		{
			// Sections cycle through the five colors. Section 9 maps to 9 % 5 = 4, the last color,
			// which brings in stars; section 5 maps to 0 and brings the clouds back.
			int arrayIdx = sectionIdx % _topColors.Length;

			_startColor = _camera.backgroundColor;
			_endColor = RXColor.GetColorFromHex(_topColors[arrayIdx]);
			_colorShifting = true;
			_colorProgress = 0f;

			_currentSectionIdx = sectionIdx;

			// The incoming layer is attached at zero alpha so Update can fade it in, while the
			// outgoing layer stays attached until the blend ends.
			if (arrayIdx == _topColors.Length - 1)
			{
				if (_starContainer.stage == null) AddChild(_starContainer);
				_starContainer.alpha = 0f;
			}

			if (arrayIdx == 0)
			{
				if (_cloudContainer.stage == null) AddChild(_cloudContainer);
				_cloudContainer.alpha = 0f;
			}
		}
		
	}

	public void Update(float time)
	{
		if(_colorShifting)
		{
			_colorProgress += time;
			// Color.Lerp clamps its factor, and the exact end color is set once progress reaches
			// 1.
			_camera.backgroundColor = Color.Lerp(_startColor, _endColor, _colorProgress);

			int arrayIdx = _currentSectionIdx % _topColors.Length;
			if (arrayIdx == _topColors.Length - 1)
			{
				_starContainer.alpha = _colorProgress;
				_cloudContainer.alpha = 1f - _colorProgress;
			}

			if (arrayIdx == 0)
			{
				_starContainer.alpha = 1f - _colorProgress;
				_cloudContainer.alpha = _colorProgress;
			}

			if (_colorProgress >= 1f)
			{
				_camera.backgroundColor = _endColor;

				// The outgoing layer is detached only after the fade ends, which also stops its
				// per-frame update below.
				if (arrayIdx == _topColors.Length - 1)
				{
					_cloudContainer.RemoveFromContainer();
				}
				
				if (arrayIdx == 0)
				{
					_starContainer.RemoveFromContainer();
				}
				
				_colorShifting = false;
			}
		}

		if (_starContainer.stage != null)
		{
			foreach (var star in _stars)
			{
				star.Update(time);
				star.x = star.xBase;

				// Stars scroll by offsetY scaled by their own speed. The result wraps by the
				// screen height and then shifts down by half a screen.
				star.y = RXMath.Mod((star.yBase + offsetY * star.speed), Futile.screen.height) - Futile.screen.halfHeight;
			}
		}

		if (_cloudContainer.stage != null)
		{
			foreach (var cloud in _clouds)
			{
				cloud.x += cloud.speedX * time;

				// Clouds scroll at a fifth of offsetY for parallax.
				cloud.y = cloud.gameY + offsetY * 0.2f;

				// Once a cloud's left edge passes the right screen edge, the cloud restarts just
				// beyond the left edge.
				if (cloud.x - cloud.width * 0.5f > Futile.screen.halfWidth)
				{
					cloud.x = -Futile.screen.halfWidth - cloud.width * 0.5f;
				}

				// When a cloud's bottom edge passes the top, gameY drops by one screen height plus
				// the cloud's height, so it comes back in from below.
				if (cloud.y - cloud.height * 0.5f > Futile.screen.halfHeight)
				{
					cloud.gameY -= Futile.screen.height + cloud.height;
				}
			}
		}
	}


}
