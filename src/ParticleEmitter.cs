using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Emits particles, FSprites of one element in one container, at emissionRate per second until
/// duration has run out (a negative duration never does), with at most maxParticles alive. Each
/// value with a variance is picked per particle as value + variance * a random number in -1..1.
/// Angles and rotations are in degrees, sizes are the sprites' scale, the ease methods are
/// EaseMethods constants. Setting emitCounter, elapsedTime and particleCount back to 0 fires the
/// emitter again.
/// </summary>
public class ParticleEmitter
{
	private const float FADE_IN_PART_OF_LIFE = 0.1f;

	public ParticleTypes emitterType;
	public EmitterSpawnTypes spawnType;

	public float duration;
	public float emissionRate;
	public int maxParticles;

	public float emitCounter;
	public float elapsedTime;
	public int particleCount;

	public float particleLifespan;
	public float particleLifespanVariance;

	public Vector2 sourcePosition;
	public Vector2 sourcePositionVariance;

	/// <summary>
	/// Linear particles cover speed * lifespan along their angle, eased by moveEaseMethod; Gravity
	/// particles start at speed along their angle and then accelerate.
	/// </summary>
	public float angle;
	public float angleVariance;
	public float speed;
	public float speedVariance;
	public int moveEaseMethod;

	/// <summary>
	/// A particle starts this far from its spawn point, along its angle: between minRadius and
	/// maxRadius (+- maxRadiusVariance).
	/// </summary>
	public float maxRadius;
	public float maxRadiusVariance;
	public float minRadius;

	/// <summary>
	/// Gravity particles: radial acceleration is away from the spawn point (negative pulls back),
	/// tangential acceleration is at right angles to it.
	/// </summary>
	public Vector2 gravity;
	public float radialAcceleration;
	public float radialAccelVariance;
	public float tangentialAcceleration;
	public float tangentialAccelVariance;

	public float startParticleSize;
	public float startParticleSizeVariance;
	public float finishParticleSize;
	public float finishParticleSizeVariance;
	public int particleSizeEaseMethod;

	/// <summary>
	/// Null for RGBA colours from startColor to finishColor; HSL takes the hue, saturation and
	/// lightness below, and only the alpha from startColor and finishColor.
	/// </summary>
	public ColorTypes? colorTypes;
	public Color startColor = Color.white;
	public Color startColorVariance = new Color(0, 0, 0, 0);
	public Color finishColor = Color.white;
	public Color finishColorVariance = new Color(0, 0, 0, 0);
	public int colorEaseMethod;
	public bool fadeParticlesIn;

	/// <summary>
	/// Hue in turns at the start, and turns per second after.
	/// </summary>
	public float hslProgress;
	public float hslProgressVariance;
	public float hslSpeed;
	public float hslSpeedVariance;
	public float saturation;
	public float saturationVariance;
	public float lumination;
	public float luminationVariance;

	/// <summary>
	/// Null: the rotation goes from rotationStart to rotationEnd. PerSecond adds a spin of
	/// rotatePerSecond degrees per second on top of that.
	/// </summary>
	public RotationTypes? rotationType;
	public float rotationStart;
	public float rotationStartVariance;
	public float rotationEnd;
	public float rotationEndVariance;
	public int rotationEaseMethod;
	public float rotatePerSecond;
	public float rotatePerSecondVariance;

	public FShader shader;

	private ParticleSystems _system;
	private string _elementName;
	private FContainer _layer;
	private List<Particle> _particles = new List<Particle>();

	internal ParticleEmitter(ParticleSystems system, string elementName, FContainer layer)
	{
		_system = system;
		_elementName = elementName;
		_layer = layer;
	}

	internal int aliveCount
	{
		get { return _particles.Count; }
	}

	internal bool isFinished
	{
		get { return duration >= 0 && elapsedTime >= duration && _particles.Count == 0; }
	}

	internal void Update(float time, float offsetX, float offsetY)
	{
		particleCount = _particles.Count;

		if (duration < 0 || elapsedTime < duration)
		{
			float rate = 1f / emissionRate;
			emitCounter += time;
			while (particleCount < maxParticles && emitCounter > rate && _system.HasRoomForParticle())
			{
				Emit(offsetX, offsetY);
				particleCount++;
				emitCounter -= rate;
			}
			// While full, at most one particle is owed, so no burst follows a death.
			if (emitCounter > rate)
			{
				emitCounter = rate;
			}
		}
		elapsedTime += time;

		for (int i = _particles.Count - 1; i >= 0; i--)
		{
			Particle particle = _particles[i];
			particle.age += time;
			if (particle.age >= particle.lifespan)
			{
				particle.sprite.RemoveFromContainer();
				_particles.RemoveAt(i);
				continue;
			}
			Move(particle, time);
			Draw(particle);
		}
		particleCount = _particles.Count;
	}

	private static float Vary(float value, float variance)
	{
		return value + variance * NMRandom.Range(-1f, 1f);
	}

	private void Emit(float offsetX, float offsetY)
	{
		Particle particle = new Particle();
		particle.lifespan = Mathf.Max(0.001f, Vary(particleLifespan, particleLifespanVariance));

		float radians = Vary(angle, angleVariance) * Mathf.PI / 180f;
		particle.dirX = Mathf.Cos(radians);
		particle.dirY = Mathf.Sin(radians);
		particle.speed = Vary(speed, speedVariance);

		particle.originX = sourcePosition.x + offsetX;
		particle.originY = sourcePosition.y + offsetY;
		float radius = NMMath.Lerp(minRadius, Vary(maxRadius, maxRadiusVariance), NMRandom.Range(0f, 1f));
		particle.startX = Vary(particle.originX, sourcePositionVariance.x) + particle.dirX * radius;
		particle.startY = Vary(particle.originY, sourcePositionVariance.y) + particle.dirY * radius;
		particle.x = particle.startX;
		particle.y = particle.startY;
		particle.velocityX = particle.dirX * particle.speed;
		particle.velocityY = particle.dirY * particle.speed;
		particle.radialAcceleration = Vary(radialAcceleration, radialAccelVariance);
		particle.tangentialAcceleration = Vary(tangentialAcceleration, tangentialAccelVariance);

		particle.startSize = Mathf.Max(0f, Vary(startParticleSize, startParticleSizeVariance));
		particle.finishSize = Mathf.Max(0f, Vary(finishParticleSize, finishParticleSizeVariance));

		particle.startColor = VaryColor(startColor, startColorVariance);
		particle.finishColor = VaryColor(finishColor, finishColorVariance);
		particle.hue = Vary(hslProgress, hslProgressVariance);
		particle.hueSpeed = Vary(hslSpeed, hslSpeedVariance);
		particle.saturation = Mathf.Clamp01(Vary(saturation, saturationVariance));
		particle.lumination = Mathf.Clamp01(Vary(lumination, luminationVariance));

		particle.rotationStart = Vary(rotationStart, rotationStartVariance);
		particle.rotationEnd = Vary(rotationEnd, rotationEndVariance);
		particle.rotatePerSecond = Vary(rotatePerSecond, rotatePerSecondVariance);

		particle.sprite = new FSprite(_elementName);
		if (shader != null)
		{
			particle.sprite.shader = shader;
		}
		_layer.AddChild(particle.sprite);

		_particles.Add(particle);
	}

	private static Color VaryColor(Color color, Color variance)
	{
		return new Color(
			Mathf.Clamp01(Vary(color.r, variance.r)),
			Mathf.Clamp01(Vary(color.g, variance.g)),
			Mathf.Clamp01(Vary(color.b, variance.b)),
			Mathf.Clamp01(Vary(color.a, variance.a)));
	}

	private void Move(Particle particle, float time)
	{
		float progress = particle.age / particle.lifespan;
		if (emitterType == ParticleTypes.Linear)
		{
			float distance = particle.speed * particle.lifespan * NMMath.Lerp_ease(0f, 1f, progress, moveEaseMethod);
			particle.x = particle.startX + particle.dirX * distance;
			particle.y = particle.startY + particle.dirY * distance;
			return;
		}

		float radialX = particle.x - particle.originX;
		float radialY = particle.y - particle.originY;
		float length = Mathf.Sqrt(radialX * radialX + radialY * radialY);
		if (length > 0)
		{
			radialX /= length;
			radialY /= length;
		}
		float accelerationX = gravity.x + radialX * particle.radialAcceleration - radialY * particle.tangentialAcceleration;
		float accelerationY = gravity.y + radialY * particle.radialAcceleration + radialX * particle.tangentialAcceleration;
		particle.velocityX += accelerationX * time;
		particle.velocityY += accelerationY * time;
		particle.x += particle.velocityX * time;
		particle.y += particle.velocityY * time;
	}

	private void Draw(Particle particle)
	{
		float progress = particle.age / particle.lifespan;
		FSprite sprite = particle.sprite;

		sprite.x = particle.x;
		sprite.y = particle.y;
		sprite.scale = Mathf.Max(0f, NMMath.Lerp_ease(particle.startSize, particle.finishSize, progress, particleSizeEaseMethod));

		float alpha = NMMath.Lerp_ease(particle.startColor.a, particle.finishColor.a, progress, colorEaseMethod);
		if (colorTypes == ColorTypes.HSL)
		{
			Color hsl = RXColor.ColorFromHSL(particle.hue + particle.hueSpeed * particle.age, particle.saturation, particle.lumination);
			sprite.color = new Color(hsl.r, hsl.g, hsl.b, 1f);
		}
		else
		{
			sprite.color = new Color(
				NMMath.Lerp_ease(particle.startColor.r, particle.finishColor.r, progress, colorEaseMethod),
				NMMath.Lerp_ease(particle.startColor.g, particle.finishColor.g, progress, colorEaseMethod),
				NMMath.Lerp_ease(particle.startColor.b, particle.finishColor.b, progress, colorEaseMethod),
				1f);
		}
		if (fadeParticlesIn)
		{
			alpha *= Mathf.Clamp01(progress / FADE_IN_PART_OF_LIFE);
		}
		sprite.alpha = Mathf.Clamp01(alpha);

		float rotation = NMMath.Lerp_ease(particle.rotationStart, particle.rotationEnd, progress, rotationEaseMethod);
		if (rotationType == RotationTypes.PerSecond)
		{
			rotation += particle.rotatePerSecond * particle.age;
		}
		sprite.rotation = rotation;
	}

	private class Particle
	{
		public FSprite sprite;
		public float age;
		public float lifespan;
		public float originX;
		public float originY;
		public float startX;
		public float startY;
		public float x;
		public float y;
		public float dirX;
		public float dirY;
		public float speed;
		public float velocityX;
		public float velocityY;
		public float radialAcceleration;
		public float tangentialAcceleration;
		public float startSize;
		public float finishSize;
		public Color startColor;
		public Color finishColor;
		public float hue;
		public float hueSpeed;
		public float saturation;
		public float lumination;
		public float rotationStart;
		public float rotationEnd;
		public float rotatePerSecond;
	}
}
