/*
 * Fires short-lived streaks from a source point to a destination, taking them from a pool of
 * reusable sprites. AddSpikeOn prepares a spike and attaches it. Each Update then waits out its
 * random start delay, moves it along an S-curve while it shrinks and fades, and finally detaches
 * it and returns it to the pool.
 */
using UnityEngine;
using System;

public class Spike : FSprite
{
	public Vector2 startPos;
	public Vector2 endPos;
	public Vector2 dir;
	public float size;
	
	public float delay;
	public float progress;
	
	public Spike(string elementName) : base(elementName)
	{
		shader = QubesMain.linearDodgeShader;
	}
}

public class Spikes : FContainer
{
	private ObjectPool<Spike> _spikes = new ObjectPool<Spike>(delegate() {
		return new Spike("Particles/Spike");
	}, 0);
	
	public Spikes() : base()
	{
		// Takes 30 spikes from the pool and puts them straight back, so they exist before the
		// first effect is fired.
		for(int i = 0; i < 30; i++)
		{
			Spike spike = _spikes.GetObject();
			_spikes.PutObject(spike);
		}
	}
	
	public void AddSpikeOn(float sourceX, float sourceY, float destX, float destY, float size, Color color)
	{
		Spike spike = _spikes.GetObject();
		
		spike.x = sourceX;
		spike.y = sourceY;
		
		spike.startPos.x = sourceX;
		spike.startPos.y = sourceY;
		
		spike.endPos.x = destX;
		spike.endPos.y = destY;
		
		spike.dir.x = destX - sourceX;
		spike.dir.y = destY - sourceY;
		// Only the normalized direction is used, to rotate the sprite along the line from source
		// to destination.
		spike.dir.Normalize();
		
		spike.size = size;
		spike.rotation = RXUtils.GetAngle(spike.dir);
		spike.alpha = 0;
		spike.scale = 0;
		// A random start delay of up to 0.1 seconds staggers spikes that are fired together.
		spike.delay = NMRandom.Range(0.0f, 0.1f);
		spike.progress = 0;
		spike.color = color;
		
		AddChild(spike);
	}
	
	public void Update(float time)
	{
		int count = _spikes.objects.Count;
		
		//Move spikes
		for(int i = count-1; i >= 0; i--)
		{
			Spike s = _spikes.objects[i];
			
			if(s.delay > 0)
			{
				s.delay -= time;
				continue;
			}
			
			// progress rises 1.5 per second, so the flight takes about two thirds of a second.
			// Scale shrinks linearly from size to 0, and alpha follows the C curve at half
			// strength.
			if(s.progress <= 1)
			{
				s.progress += time*1.5f;
				
				float progress = NMMath.Sig_curve(s.progress);
				
				s.x = NMMath.Lerp(s.startPos.x, s.endPos.x, progress);
				s.y = NMMath.Lerp(s.startPos.y, s.endPos.y, progress);
				
				s.alpha = NMMath.C_curve(s.progress) * 0.5f;
				s.scale = (1.0f - s.progress) * s.size;
			}else{
				// Once progress passes 1, the spike leaves the display and goes back to the pool.
				s.RemoveFromContainer();
				_spikes.PutObject(s);
			}
		}
	}
}
