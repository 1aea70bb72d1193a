/*
 * Checks the medal award, the gift-opening effects and the particle system behind them. The first
 * two tests play through a Phone and count sprites by element name in the screen description. The
 * last two drive a ParticleSystems by hand in fixed frame steps. They check counts, positions,
 * alpha and rotation against worked numbers. Sprites parses the x,y of each matching sprite line
 * with the invariant culture, and Count, Emitter and Step build on it or share setup.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MedalTests
{
	[Fact]
	public void MedalDropsOntoTheScoreBannerBurstsAndSparkles()
	{
		Isolated.NewDataFolder();
		Isolated.Run(MedalAward);
	}

	private static void MedalAward()
	{
		Phone phone = new Phone();
		phone.StartRound();
		phone.player.Tap(0, 0);
		// A score of 250, set during the round, must earn the silver medal, which reaches its
		// Shake state within three seconds of SCORE 250 showing.
		Stats.instance.scoreGame = 250;
		Assert.True(phone.WaitFor(() => phone.Shows("SCORE 250"), 60));
		Assert.True(phone.WaitFor(() => Phone.Nodes<Medal>(QubesMain.stageGui).Any(m => m.state == MedalStates.Shake), 3), "the medal does not shake");

		// Three Rays sprites together with more than ten particles are taken as the halo and the
		// star burst.
		Assert.True(phone.WaitFor(() => Count(phone, "Particles/Rays") == 3 && Count(phone, "Particles/Particle") > 10, 3), "no halo and star burst");
		float[] medal = Sprites(phone, "Medal_Silver").Single();
		// The medal's y must fall between 5 below and 20 above the score label's y.
		Assert.InRange(medal[1] - phone.Find("SCORE 250")[1], -5, 20);
		Assert.True(phone.WaitFor(() => Count(phone, "Particles/Rays") + Count(phone, "Particles/Particle") == 0, 2), "the bursts never died away");
		Assert.True(phone.WaitFor(() => Count(phone, "Particles/Sparkle") > 0, 2), "the medal does not sparkle");
		Assert.Equal(1, Stats.instance.medalsCollected[Ranks.Silver]);

		// The stats dialog: the bronze medal, collected 100 times, sparkles on the left.
		Stats.instance.medalsCollected[Ranks.Bronze] = 100;
		phone.Tap("SCORE 250", 1);
		// A sparkle with a negative x is taken as the one on the dialog's medal on the left.
		Assert.True(phone.WaitFor(() => Sprites(phone, "Particles/Sparkle").Any(at => at[0] < 0), 3), "the stats dialog's medal does not sparkle");
	}

	[Fact]
	public void GiftOpeningRainsConfettiAndFlashesWhite()
	{
		Isolated.NewDataFolder();
		Isolated.Run(GiftOpening);
	}

	private static void GiftOpening()
	{
		Phone phone = new Phone();
		phone.PlayRound();
		phone.Tap("FREE GIFT", 1);
		phone.Tap("OPEN", 0);

		// Futile_White is the flash; exactly one of it, together with more than ten particles,
		// must show within four seconds.
		Assert.True(phone.WaitFor(() => Count(phone, "Futile_White") == 1 && Count(phone, "Particles/Particle") > 10, 4), "no flash and confetti");
		phone.player.Wait(1);
		// One second later, the flash must be gone and the confetti spread beyond 80 to each side
		// and 100 downwards.
		List<float[]> confetti = Sprites(phone, "Particles/Particle");
		Assert.Equal(0, Count(phone, "Futile_White"));
		Assert.Contains(confetti, at => at[0] < -80);
		Assert.Contains(confetti, at => at[0] > 80);
		Assert.Contains(confetti, at => at[1] < -100);
		Assert.True(phone.WaitFor(() => Count(phone, "Particles/Particle") == 0, 2), "the confetti never went");
	}

	[Fact]
	public void EmittersEmitForTheirDurationWithinTheirCapsAndAreDropped()
	{
		Isolated.NewDataFolder();
		Isolated.Run(Emission);
	}

	private static void Emission()
	{
		new Phone();
		FContainer layer = new FContainer();
		// The system holds 100 particles and 2 emitters, so a third AddParticleEmitter must return
		// null.
		ParticleSystems system = new ParticleSystems(100, 2);
		ParticleEmitter timed = Emitter(system, layer, 20, 100, 0.5f, 10);
		ParticleEmitter endless = Emitter(system, layer, 20, 3, -1, 0.3f);
		Assert.Null(system.AddParticleEmitter("Particles/Particle", layer));
		// The timed emitter runs at 20 a second for 0.5 seconds, giving about 10, and each lives
		// 10 seconds; the endless one stays at its max of 3.
		Step(system, 2);
		Assert.InRange(timed.particleCount, 9, 10);
		Assert.Equal(3, endless.particleCount);

		// Set going again as the Effects methods do, the timed one fires anew.
		timed.emitCounter = 0;
		timed.elapsedTime = 0;
		timed.particleCount = 0;
		// After the reset, another half second must bring the timed count to between 18 and 20.
		Step(system, 0.5f);
		Assert.InRange(timed.particleCount, 18, 20);

		// At most maxParticles alive across the system; a finished emitter makes room for another.
		system = new ParticleSystems(5, 1);
		ParticleEmitter capped = Emitter(system, layer, 20, 100, 0.5f, 0.5f);
		Step(system, 0.5f);
		// The system's cap of 5 holds this emitter to 5, though its own max is 100.
		Assert.Equal(5, capped.particleCount);
		Assert.Null(system.AddParticleEmitter("Particles/Particle", layer));
		// One more second ends both its 0.5-second run and its 0.5-second particles, which frees
		// the single emitter slot.
		Step(system, 1);
		Assert.NotNull(system.AddParticleEmitter("Particles/Particle", layer));
	}

	[Fact]
	public void ParticlesMoveAndChangeByTheirEases()
	{
		Isolated.NewDataFolder();
		Isolated.Run(Motion);
	}

	private static void Motion()
	{
		new Phone();
		FContainer layer = new FContainer();
		ParticleSystems system = new ParticleSystems(10, 2);
		// A rate of 1000 with a max of 1 gives a single particle at once; here it lives 1 second,
		// and the gravity one 10.
		ParticleEmitter linear = Emitter(system, layer, 1000, 1, -1, 1);
		linear.angle = 90;
		linear.speed = 100;
		linear.moveEaseMethod = EaseMethods.easeMethodOutCubic;
		linear.startParticleSize = 2;
		linear.finishColor.a = 0;
		linear.fadeParticlesIn = true;
		linear.rotationEnd = 90;
		linear.rotationType = RotationTypes.PerSecond;
		linear.rotatePerSecond = 100;
		ParticleEmitter gravity = Emitter(system, layer, 1000, 1, -1, 10);
		gravity.emitterType = ParticleTypes.Gravity;
		gravity.gravity = new Vector2(0, -100);
		gravity.radialAcceleration = 100;
		gravity.tangentialAcceleration = 100;

		system.Update(0.05f, 0, 0);
		FSprite sprite = (FSprite)layer.GetChildAt(0);
		// Fading in over the first tenth of its life: half of 0.95.
		Assert.Equal(0.475f, sprite.alpha, 3);
		// At 0.5 seconds, half its life, y is 87.5 = 100 × (1 − 0.5³) from the out-cubic ease at
		// angle 90. The rotation of 95 is 45, halfway to rotationEnd, plus 100 per second over 0.5
		// seconds.
		system.Update(0.45f, 0, 0);
		Assert.Equal(0, sprite.x, 3);
		Assert.Equal(87.5f, sprite.y, 3);
		Assert.Equal(1, sprite.scale, 3);
		Assert.Equal(0.5f, sprite.alpha, 3);
		Assert.Equal(45 + 50, sprite.rotation, 3);

		// Falling from the origin: v (0,-5), at (0,-0.25); then gravity, the push outwards (down)
		// and the one at right angles (+x) give v (45,-95), at (20.25,-43).
		sprite = (FSprite)layer.GetChildAt(1);
		Assert.Equal(20.25f, sprite.x, 3);
		Assert.Equal(-43f, sprite.y, 3);
	}

	/// <summary>
	/// Adds an emitter to the given layer and sets only the four fields these tests vary; callers
	/// set any others before the first Update.
	/// </summary>
	private static ParticleEmitter Emitter(ParticleSystems system, FContainer layer, float rate, int max, float duration, float lifespan)
	{
		ParticleEmitter e = system.AddParticleEmitter("Particles/Particle", layer);
		e.emissionRate = rate;
		e.maxParticles = max;
		e.duration = duration;
		e.particleLifespan = lifespan;
		return e;
	}

	private static void Step(ParticleSystems system, float seconds)
	{
		// Steps in whole frames until the given time is reached, so counts after it are
		// whole-frame approximations, which is why some checks allow a range.
		for (float t = 0; t < seconds; t += Player.frameTime)
		{
			system.Update(Player.frameTime, 0, 0);
		}
	}

	private static int Count(Phone phone, string sprite)
	{
		return Sprites(phone, sprite).Count;
	}

	private static List<float[]> Sprites(Phone phone, string sprite)
	{
		// A line reads "sprite name x,y", and the trailing space after the name keeps longer
		// element names from matching.
		return phone.Screen().Where(line => line.StartsWith("sprite " + sprite + " ")).Select(line => line.Split(' ')[2].Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray()).ToList();
	}
}
