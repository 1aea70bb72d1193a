/*
 * Shows one rank medal as a sprite between two particle layers: the bottom layer sits behind the
 * medal and the top layer in front of it. The constructor darkens medals not yet earned. If one is
 * partly collected, it overlays a radial wipe and a percentage label. Show starts a timed sequence
 * that Update advances each frame: wait for the delay, drop in from three times the current scale
 * while fading in, burst particles, shake briefly, then rest in Done. Show or Sparkle creates the
 * particle system, and Update ticks it once it exists. Update relies on Show having run before the
 * drop finishes, because the landing burst uses that system.
 */
using UnityEngine;

public class Ranks
{
	public const int Bronze = 0;
	public const int Silver = 1;
	public const int Gold = 2;
	public const int Diamond = 3;
	
	public const int NrOfRanks = 4;
}

public class Rank_States
{
	public const int None = -1;
	public const int Once = 0;
	public const int Cleared = 1;
	public const int Complete = 2;
	
	public const int NrOfRankStates = 3;
}

public class Medal : FSpacer
{
	/// <summary>
	/// Indexed by the Ranks constants, so scoreForRank keeps NrOfRanks entries. rankStatesValues is
	/// indexed by Rank_States, and its Cleared entry (100) is the count the progress ring measures
	/// against.
	/// </summary>
	public static int[] scoreForRank = new int[] {100, 200, 300, 400};
	public static int[] rankStatesValues = new int[] {1, 100, 250};
	
	private ParticleSystems _particleSystem;
	
	private FContainer _particleLayerBottom;
	private FContainer _particleLayerTop;
	
	private FSprite _medal;
	private FRadialWipeSprite _medalProgress;
	
	private int _rank;
	
	private MedalStates _state;
	private float _progress;
	private float _scaleSource;
	private float _scaleDest;
	private float _delayTime;
	private float _orgX;
	private float _orgY;
	private float _shakeTime;
	
	/// <summary>
	/// rank picks the sprite name Medal_Bronze, Medal_Silver, Medal_Gold or Medal_Diamond; a rank
	/// outside Ranks leaves the bare name "Medal_". rankState is compared against Rank_States.
	/// </summary>
	public Medal(int rank, int rankState) : base(FSpacerType.Vertical, false)
	{
		_rank = rank;
		
		string rankName = "Medal_";
		switch(rank)
		{
		case Ranks.Bronze: rankName += "Bronze"; break;
		case Ranks.Silver: rankName += "Silver"; break;
		case Ranks.Gold: rankName += "Gold"; break;
		case Ranks.Diamond: rankName += "Diamond"; break;
		}
		
		_particleLayerBottom = new FContainer();
		AddStaticChild(_particleLayerBottom);
		
		_medal = new FSprite(rankName);
		AddChild(_medal);
		
		// A rank state of None (-1) turns the medal into a solid black silhouette through the
		// solid-colour shader.
		if(rankState < Rank_States.Once)
		{
			_medal.color = Color.black;
			_medal.shader = FShader.SolidColored;
		}
		
		_particleLayerTop = new FContainer();
		AddChild(_particleLayerTop);
		
		UpdatePositions();
		
		//Get progress towards this medal, if not already rewarded
		if(rankState < Rank_States.Cleared)
		{
			int collected = Stats.instance.medalsCollected[rank];
			// Progress is measured against the Cleared value of 100, so 40 collected gives 0.4 and
			// a "40%" label, while 150 gives 1.5.
			float percentage = (float)collected / rankStatesValues[Rank_States.Cleared];
			
			_medal.color = Color.black;
			_medal.alpha = 0.5f;
			
			// The ring and label appear only for 0 < percentage <= 1; at zero or above 100% the
			// medal stays a half-transparent black shape.
			if(collected > 0 && percentage <= 1.0f)
			{
				_medalProgress = new FRadialWipeSprite(rankName, true, 0, percentage);
				_medalProgress.x = _medal.x;
				_medalProgress.y = _medal.y;
				_medalProgress.alpha = 0.6f;
				AddStaticChild(_medalProgress);
				
				_medal.color = RXColor.GetColorFromHex(0x473B80);
				_medal.alpha = 1.0f;
				
				FLabel label = new FLabel("Font", string.Format("{0}%", (int) Mathf.Round(percentage*100)));
				
				label.x = _medal.x;
				label.y = _medal.y;
				label.alpha = 1;
				label.scale = 0.7f;
				AddStaticChild(label);
			}
		}
		
		_state = MedalStates.Idle;
		_progress = 0;
	}
	
	/// <summary>
	/// The banner sprite is picked by rankState, and None and Once share the plain banner. The
	/// count printed on it is clamped to 999.
	/// </summary>
	public void AddBanner(int collected, int rankState)
	{
		//Add banner
		string spriteName = "Medal_Banner";
		switch(rankState)
		{
		case Rank_States.None:
		case Rank_States.Once:
			spriteName = "Medal_Banner";
			break;
		case Rank_States.Cleared:
			spriteName = "Medal_Banner_Cleared";
			break;
		case Rank_States.Complete:
			spriteName = "Medal_Banner_Complete";
			break;
		}
		
		FSprite banner = new FSprite(spriteName);
		banner.x = 0;
		// Places the banner so its top edge sits at the medal's origin and it hangs below the
		// centre.
		banner.y = -banner.height*0.5f;
		AddStaticChild(banner);
		
		//Add number
		collected = collected>999 ? 999 : collected;
		FLabel label = new FLabel("Font", collected.ToString("#,##0"));
		label.alpha = 0.8f;
		label.scale = 0.6f;
		label.x = banner.x;
		// Aligns the bottom of the number text 3 units above the bottom edge of the banner.
		label.y = banner.y - banner.height*0.5f + label.textRect.height*0.5f + 3.0f;
		AddStaticChild(label);
		
		// The label is moved back first and the banner second, so the banner ends up behind the
		// label and both sit behind the medal.
		label.MoveToBack();
		banner.MoveToBack();
	}
	
	public void Show(float delay)
	{
		_delayTime = delay;
		_state = MedalStates.Delay;
		_progress = 0;
		_scaleSource = 3.0f;
		// The final size is whatever scale the medal has when Show is called, so callers must set
		// that scale beforehand.
		_scaleDest = scale;
		alpha = 0;
		scale = _scaleSource;
		
		ListenForUpdate(this.Update);
		
		if(_particleSystem == null)
			_particleSystem = new ParticleSystems(32, 8);
	}
	
	public void Sparkle()
	{
		if(_particleSystem == null)
			_particleSystem = new ParticleSystems(32, 8);
			
		ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Particles/Sparkle", _particleLayerTop);
		Effects.InitEmitter_Medal_Sparkle(emitter, Vector2.zero, _medal.width*0.5f, _rank + 1);
		
		ListenForUpdate(this.Update);
	}
	
	public void Update()
	{
		switch(_state)
		{
		case MedalStates.Idle:
			break;
		case MedalStates.Delay:
			
			// In the Delay state _progress counts seconds until it reaches the requested delay.
			_progress += QubesMain.time;
			if(_progress >= _delayTime)
			{
				SoundPlayer.instance.PlaySoundDelayed("Medal", 0.35f);
				_state = MedalStates.Dropping;
				_progress = 0;
			}
			
			break;
		case MedalStates.Dropping:
			// Tripling the time step makes the drop last about a third of a second; the fade eases
			// out while the scale eases in.
			_progress += QubesMain.time * 3;
			alpha = NMMath.Lerp_ease(0, 1, _progress, EaseMethods.easeMethodOutCubic);
			scale = NMMath.Lerp_ease(_scaleSource, _scaleDest, _progress, EaseMethods.easeMethodInCubic);
			
			if(_progress >= 1)
			{
				_state = MedalStates.Shake;
				_progress = 0;
				// Snaps to the exact end values, because _progress may overshoot 1 on the last
				// frame.
				scale = _scaleDest;
				alpha = 1;
				
				ParticleEmitter emitter;
				
				// Both bursts are spawned once, on landing, into the layer behind the medal.
				emitter = _particleSystem.AddParticleEmitter("Particles/Rays", _particleLayerBottom);
				emitter.shader = FShader.Additive;
				Effects.InitEmitter_Medal_Halo_Blast(emitter, Vector2.zero, 1.25f);
				
				emitter = _particleSystem.AddParticleEmitter("Particles/Particle", _particleLayerBottom);
				emitter.shader = FShader.Additive;
				Effects.InitEmitter_Medal_Star_Blast(emitter, Vector2.zero, _medal.width*0.75f);
				
				// Saves the resting position so the shake can jitter around it and restore it
				// exactly.
				_orgX = x;
				_orgY = y;
				_shakeTime = 0.25f;
			}
			break;
		case MedalStates.Shake:
			_progress += QubesMain.time;
			if(_progress < _shakeTime)
			{
				// Jitters the medal up to 2 units in each axis on every frame for 0.25 seconds.
				x = _orgX + NMRandom.Range(-2f,2f);
				y = _orgY + NMRandom.Range(-2f,2f);
			}else{
				x = _orgX;
				y = _orgY;
				_state = MedalStates.Done;
				_progress = 0;
			}
			break;
		case MedalStates.Done:
			break;
		}
		
		if(_particleSystem != null)
			_particleSystem.Update(QubesMain.time, 0, 0);
	}
	
	public MedalStates state{get{return _state;}}
	public float progress{get{return _progress;}}
}
