/*
 * Static helpers build a header label and a big scaling button, shrink labels, sprites and spacers
 * to a width, and fill a caller-owned ParticleEmitter with one of several presets. Each
 * InitEmitter method ignores a null emitter and overwrites the emitter's settings. pos and size
 * feed the position, spread, speed or particle size, depending on the preset. Each one then
 * derives emissionRate from maxParticles, lifespan and duration, and zeroes the emitter's counters
 * last, so the same emitter can be handed in again to restart an effect.
 */
using UnityEngine;


public class Effects
{
	public static FLabelShadow CreateHeader(string text)
	{
		// The label is anchored at its vertical middle. shadowAlpha starts at 0 while the shadow
		// offset is already set to (2, -2), so a caller that raises shadowAlpha gets the shadow at
		// that offset.
		FLabelShadow f = new FLabelShadow("Font_Big", text);
		f.anchorY = 0.5f;
		f.textColor = Defines.HEADER_TEXT_COLOR;
		f.shadowAlpha = 0;
		f.shadowOffsetX = 2;
		f.shadowOffsetY = -2;
		return f;
	}

	public static FButtonScale CreateBigButton(string element, string text, string badgeElementName = null)
	{
		FButtonScale button = new FButtonScale(element, 20);
		// With no badge name only a label is added. Otherwise AddLabelAndBadge creates both, and
		// the badge is then raised by 3 in y.
		if (badgeElementName == null)
		{
			button.AddLabel("Font", text, Defines.BUTTON_TEXT_COLOR);
		}
		else
		{
			button.AddLabelAndBadge("Font", text, badgeElementName, Defines.BUTTON_TEXT_COLOR);
			button.badge.y += 3;
		}
		
		// This runs after either branch, so the label sits at y = 2 whether or not there is a
		// badge.
		button.label.y = 2;
		return button;
	}
	
	/// <summary>
	/// This only ever shrinks: the scale is set to maxWidth over the current text width. A 300-wide
	/// label with maxWidth 200 gets scale 0.667, while one 200 or narrower keeps its scale
	/// untouched.
	/// </summary>
	public static void ScaleToFitWidth(FLabel label, float maxWidth)
	{
		if (label.textRect.width > maxWidth)
			label.scale = maxWidth / label.textRect.width;
	}
	
	/// <summary>
	/// This follows the same shrink-only rule as the label overload, using sprite.width.
	/// </summary>
	public static void ScaleToFitWidth(FSprite sprite, float maxWidth)
	{
		if (sprite.width > maxWidth)
			sprite.scale = maxWidth / sprite.width;
	}
	
	/// <summary>
	/// This follows the same shrink-only rule, using spacer.width.
	/// </summary>
	public static void ScaleToFitWidth(FSpacer spacer, float maxWidth)
	{
		if (spacer.width > maxWidth)
			spacer.scale = maxWidth / spacer.width;
	}
	
	// PARTICLE EFFECTS
	
	// Medal
	public static void InitEmitter_Medal_Star_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// This sets up a one-shot star burst of 20 particles from a single point, moving at speed
		// size with the OutQuint ease. They shrink from about 0.4 to 0 and fade from opaque white
		// to a transparent yellowish finish. Only sourcePosition and speed depend on the
		// arguments.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.7f;
		e.particleLifespanVariance = 0.3f;
		// The 0.01 s duration is what makes this a burst; see the emission rate computed below.
		e.duration = 0.01f;
		e.maxParticles = 20;

		e.angle = 360;
		e.angleVariance = 360;
		
		e.gravity.x = 0f;
		e.gravity.y = 0f;

		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		// size * 0 is 0 for any finite size, so every particle starts exactly at pos, and
		// speedVariance below is likewise 0.
		e.sourcePositionVariance.x = size * 0;
		e.sourcePositionVariance.y = size * 0;

		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		e.speed = size;
		e.speedVariance = size * 0;
		
		e.startParticleSize = 0.4f;
		e.startParticleSizeVariance = 0.2f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		
		e.finishColor.a = 0f;
		e.finishColor.b = 0.5f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;

		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;

		// The rate is the larger of maxParticles per lifespan and maxParticles per duration, so
		// the whole count fits into the duration window. Here 20 / 0.7 ≈ 28.6 against 20 / 0.01 =
		// 2000 gives 2000 per second.
		float emissionRateByLifespan = (e.maxParticles / e.particleLifespan);
		float emissionRateByDuration = (e.maxParticles / e.duration);
		e.emissionRate = Mathf.Max(emissionRateByLifespan, emissionRateByDuration);

		// Resetting these counters lets an emitter that has already run start the effect again
		// from zero.
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	// Mushroom
	
	public static void InitEmitter_Mushroom_Star_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// This preset is identical to InitEmitter_Medal_Star_Blast except for 16 particles and a
		// start size of 0.6. The rate works out to 16 / 0.01 = 1600 per second.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.7f;
		e.particleLifespanVariance = 0.3f;
		e.duration = 0.01f;
		e.maxParticles = 16;

		e.angle = 360;
		e.angleVariance = 360;
		
		e.gravity.x = 0f;
		e.gravity.y = 0f;

		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0;
		e.sourcePositionVariance.y = size * 0;

		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		e.speed = size;
		e.speedVariance = size * 0;
		
		e.startParticleSize = 0.6f;
		e.startParticleSizeVariance = 0.2f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		
		e.finishColor.a = 0f;
		e.finishColor.b = 0.5f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;

		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;

		float emissionRateByLifespan = (e.maxParticles / e.particleLifespan);
		float emissionRateByDuration = (e.maxParticles / e.duration);
		e.emissionRate = Mathf.Max(emissionRateByLifespan, emissionRateByDuration);

		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	// Medal - Halo
	
	public static void InitEmitter_Medal_Halo_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// Three particles are placed at pos with zero speed and the fixed move ease, held at the
		// given size for 0.75 s, and spun per second. Their colour fades linearly from opaque
		// white to a transparent yellow. The rate is 3 / 0.01 = 300.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.75f;
		e.particleLifespanVariance = 0f;
		e.duration = 0.01f;
		e.maxParticles = 3;

		e.angle = 0;
		e.angleVariance = 0;
		
		e.gravity.x = 0f;
		e.gravity.y = 0f;

		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = 0f;
		e.sourcePositionVariance.y = 0f;

		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		e.speed = 0f;
		e.speedVariance = 0f;
		
		e.startParticleSize = size;
		e.startParticleSizeVariance = 0f;
		e.finishParticleSize = size;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodLinear;
		
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		
		e.finishColor.a = 0f;
		e.finishColor.b = 0f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;

		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		
		// Because rotationType is PerSecond, these 5000 and 2500 values set the spin. The start
		// and end rotation fields below are filled in as well.
		e.rotatePerSecond = 5000f;
		e.rotatePerSecondVariance = 2500f;
		
		e.rotationEnd = 360f;
		e.rotationEndVariance = 360f;
		e.rotationStart = 360f;
		e.rotationStartVariance = 360f;
		e.rotationEaseMethod = EaseMethods.easeMethodFixed;
		e.rotationType = RotationTypes.PerSecond;
		
		e.radialAccelVariance = 0f;
		e.radialAcceleration = 0f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;

		float emissionRateByLifespan = (e.maxParticles / e.particleLifespan);
		float emissionRateByDuration = (e.maxParticles / e.duration);
		e.emissionRate = Mathf.Max(emissionRateByLifespan, emissionRateByDuration);

		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	// Line
	
	public static void InitEmitter_Line_Star_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// This preset uses the Gravity type with a pull of -500 in y and HSL colouring. It never
		// writes startColor or finishColor, so those keep whatever values the emitter already
		// held.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Gravity;
		
		e.particleLifespan = 1.25f;
		e.particleLifespanVariance = 0.25f;
		e.duration = 0.05f;
		// On High quality the count triples to 75, giving a rate of max(75 / 1.25 = 60, 75 / 0.05
		// = 1500) = 1500. Any other quality level gives 25 particles and a rate of 500.
		float multi = Settings.instance.qualityLevel == QualityLevel.High ? 3f : 1f;
        e.maxParticles = (int)(25 * multi);

		e.angle = 90;
		e.angleVariance = 90f;
		
		e.gravity.x = 0f;
		e.gravity.y = -500f;

		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		// The horizontal spread is read from Futile.screen.width at call time, not from size.
		// Speed, size and colour values in this preset are all fixed numbers.
		e.sourcePositionVariance.x = Futile.screen.width;
		e.sourcePositionVariance.y = 0f;

		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		e.speed = 200f;
		e.speedVariance = 100f;
		
		e.startParticleSize = 2f;
		e.startParticleSizeVariance = 0.1f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		// Because colorTypes is HSL, colour comes from these progress, speed, saturation and
		// lumination fields. Only hslProgress and hslSpeed carry a variance.
		e.colorTypes = ColorTypes.HSL;
		e.hslProgress = 0f;
		e.hslProgressVariance = 1f;
		e.hslSpeed = 0.5f;
		e.hslSpeedVariance = 0.5f;
		e.saturation = 0.8f;
		e.saturationVariance = 0f;
		e.lumination = 0.7f;
		e.luminationVariance = 0f;
		
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;

		float emissionRateByLifespan = (e.maxParticles / e.particleLifespan);
		float emissionRateByDuration = (e.maxParticles / e.duration);
		e.emissionRate = Mathf.Max(emissionRateByLifespan, emissionRateByDuration);

		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	// Land Dust
	
	public static void InitEmitter_Land_Dust(ParticleEmitter e, Vector2 pos, float size)
	{
		// Seven particles spawn around pos with a spread of half of size in x and a quarter of
		// size in y. They move at speed size with a quarter of size as variance and the OutCubic
		// ease, shrink to 0, and fade from opaque to transparent white. The rate is 7 / 0.01 =
		// 700.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.7f;
		e.particleLifespanVariance = 0.5f;
		e.duration = 0.01f;
		e.maxParticles = 7;

		e.angle = 90;
		e.angleVariance = 90;
		
		e.gravity.x = 0f;
		e.gravity.y = 0f;

		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0.5f;
		e.sourcePositionVariance.y = size * 0.25f;

		e.moveEaseMethod = EaseMethods.easeMethodOutCubic;
		e.speed = size;
		e.speedVariance = size * 0.25f;
		
		e.startParticleSize = 0.5f;
		e.startParticleSizeVariance = 0.4f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		
		e.finishColor.a = 0f;
		e.finishColor.b = 1f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;

		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;

		float emissionRateByLifespan = (e.maxParticles / e.particleLifespan);
		float emissionRateByDuration = (e.maxParticles / e.duration);
		e.emissionRate = Mathf.Max(emissionRateByLifespan, emissionRateByDuration);

		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	// Walk Dust
	
	public static void InitEmitter_Walk_Dust(ParticleEmitter e, Vector2 pos, float size)
	{
		// This preset matches InitEmitter_Land_Dust in every setting except maxParticles, which is
		// 1. Each call therefore sets up a single puff, with a rate of 1 / 0.01 = 100.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.7f;
		e.particleLifespanVariance = 0.5f;
		e.duration = 0.01f;
		e.maxParticles = 1;

		e.angle = 90;
		e.angleVariance = 90;
		
		e.gravity.x = 0f;
		e.gravity.y = 0f;

		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0.5f;
		e.sourcePositionVariance.y = size * 0.25f;

		e.moveEaseMethod = EaseMethods.easeMethodOutCubic;
		e.speed = size;
		e.speedVariance = size * 0.25f;
		
		e.startParticleSize = 0.5f;
		e.startParticleSizeVariance = 0.4f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		
		e.finishColor.a = 0f;
		e.finishColor.b = 1f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;

		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		e.rotatePerSecond = 0f;
		e.rotatePerSecondVariance = 0f;
		
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;

		float emissionRateByLifespan = (e.maxParticles / e.particleLifespan);
		float emissionRateByDuration = (e.maxParticles / e.duration);
		e.emissionRate = Mathf.Max(emissionRateByLifespan, emissionRateByDuration);

		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	// Medal Sparkle
	public static void InitEmitter_Medal_Sparkle(ParticleEmitter e, Vector2 pos, float size, int maxNrOfParticles)
	{
		// Unlike the burst presets, the particle count comes from the caller and duration is -1.
		// Particles appear within 0.6 × size of pos in x and y, do not move, spin per second, and
		// shrink from 1 to 0.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.6f;
		e.particleLifespanVariance = 0.2f;
		e.duration = -1;
		e.maxParticles = maxNrOfParticles;

		e.angle = 360;
		e.angleVariance = 360;
		
		e.gravity.x = 0f;
		e.gravity.y = 0f;

		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;
		e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size * 0.6f;
		e.sourcePositionVariance.y = size * 0.6f;

		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		e.speed = 0f;
		e.speedVariance = 0f;
		
		e.startParticleSize = 1f;
		e.startParticleSizeVariance = 0f;
		e.finishParticleSize = 0f;
		e.finishParticleSizeVariance = 0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1f;
		e.startColor.b = 1f;
		e.startColor.g = 1f;
		e.startColor.r = 1f;
		
		e.startColorVariance.a = 0f;
		e.startColorVariance.b = 0f;
		e.startColorVariance.g = 0f;
		e.startColorVariance.r = 0f;
		
		e.finishColor.a = 0f;
		e.finishColor.b = 1f;
		e.finishColor.g = 1f;
		e.finishColor.r = 1f;
		
		e.finishColorVariance.a = 0f;
		e.finishColorVariance.b = 0f;
		e.finishColorVariance.g = 0f;
		e.finishColorVariance.r = 0f;

		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0f;
		e.maxRadiusVariance = 0f;
		e.minRadius = 0f;
		
		e.rotatePerSecond = 5000f;
		e.rotatePerSecondVariance = 1000f;
		
		e.rotationEnd = 90f;
		e.rotationEndVariance = 90f;
		e.rotationStart = 90f;
		e.rotationStartVariance = 90f;
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		
		e.radialAccelVariance = 0f;
		e.radialAcceleration = -150f;
		e.tangentialAccelVariance = 0f;
		e.tangentialAcceleration = 0f;

		float emissionRateByLifespan = (e.maxParticles / e.particleLifespan);
		// With duration -1 the duration term is negative for any positive count, so Mathf.Max
		// picks count over lifespan. For example, 6 particles give max(6 / 0.6 = 10, -6) = 10 per
		// second.
		float emissionRateByDuration = (e.maxParticles / e.duration);
		e.emissionRate = Mathf.Max(emissionRateByLifespan, emissionRateByDuration);

		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
}
