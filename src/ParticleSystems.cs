using System.Collections.Generic;

/// <summary>
/// Runs a set of particle emitters: at most maxEmitters at a time and maxParticles alive across
/// them. An emitter is dropped once it has finished.
/// </summary>
public class ParticleSystems
{
	private int _maxParticles;
	private int _maxEmitters;
	private List<ParticleEmitter> _emitters = new List<ParticleEmitter>();

	public ParticleSystems(int maxParticles, int maxEmitters)
	{
		_maxParticles = maxParticles;
		_maxEmitters = maxEmitters;
	}

	/// <summary>
	/// Null when maxEmitters are running already; the Effects.InitEmitter_* methods take a null.
	/// </summary>
	public ParticleEmitter AddParticleEmitter(string elementName, FContainer layer)
	{
		if (_emitters.Count >= _maxEmitters)
		{
			return null;
		}
		ParticleEmitter emitter = new ParticleEmitter(this, elementName, layer);
		_emitters.Add(emitter);
		return emitter;
	}

	/// <summary>
	/// offsetX and offsetY move the point where new particles spawn.
	/// </summary>
	public void Update(float time, float offsetX, float offsetY)
	{
		foreach (ParticleEmitter emitter in _emitters)
		{
			emitter.Update(time, offsetX, offsetY);
		}
		_emitters.RemoveAll(emitter => emitter.isFinished);
	}

	internal bool HasRoomForParticle()
	{
		int alive = 0;
		foreach (ParticleEmitter emitter in _emitters)
		{
			alive += emitter.aliveCount;
		}
		return alive < _maxParticles;
	}
}
