/*
 * Draws a fading ring. Reset starts it at radius 0 with speed 2. Each Update adds time × speed to
 * progress, lowers alpha linearly from 0.5, and eases the radius out toward radiusEnd. Once
 * progress passes 1 the blast marks itself obsolete.
 */
using UnityEngine;

public class Blast : Circle
{
	private float _baseAlphaBlast = 0.5f;

	public float progress = 0;
	public bool obsolete = false;

	public float radiusEnd;
	public float speed = 0;

	
	/// <summary>
	/// Blank element, radius 0, thickness 20 and 60 sections. Additive blending makes the ring
	/// brighten whatever lies under it.
	/// </summary>
	public Blast() : base("Blank", 0, 20, 60)
	{
		shader = FShader.Additive;
	}

	public void Reset()
	{
		obsolete = false;
		progress = 0;

		radius = 0;

		radiusEnd = 0.0f;
		speed = 2;
	}

	public void Update(float time)
	{
		progress += time * speed;

		// Alpha falls linearly as progress rises: progress 0 gives 0.5, 0.5 gives 0.25 and 1 gives
		// 0. It goes below zero on the last step past 1.
		alpha = _baseAlphaBlast - progress * _baseAlphaBlast;
		radius = NMMath.Lerp_ease(0, radiusEnd, progress, EaseMethods.easeMethodOutCubic);

		if(progress > 1)
		{
			obsolete = true;
		}
	}
}
