using UnityEngine;

/// <summary>
/// The scene's start: sets Futile up, makes the stages above Futile's main stage and changes pages
/// through the transitions.
/// </summary>
public class QubesMain : MonoBehaviour
{
	public static QubesMain instance;
	public static FStage stageGame;
	public static FStage stageGui;
	public static FStage stageTransition;
	public static FShader linearDodgeShader;
	public static float time;

	private Page _page;
	private Page _nextPage;
	private Transition _transition;

	private ParticleSystems _particleSystems;
	private FContainer _particleLayer;

	public void Start()
	{
		instance = this;

		Futile.instance.Init(Screen.width, Screen.height);

		stageGame = new FStage("Game");
		Futile.AddStage(stageGame);
		stageGui = new FStage("Gui");
		Futile.AddStage(stageGui);
		stageTransition = new FStage("Transition");
		Futile.AddStage(stageTransition);

		linearDodgeShader = new FShader("LinearDodge", Shader.Find("Qubes/LinearDodge"));

		// Unity would enable the ads component along with the scene.
		new AdsManager().OnEnable();

		GoToPage(PageTypes.LoadingPage);
	}

	public void Update()
	{
		time = Time.deltaTime;

		if (_transition != null)
		{
			_transition.Update(time);

			if (_transition.done)
			{
				_transition.RemoveFromContainer();
				_transition = null;
				_page = _nextPage;
				_nextPage = null;
			}
		}

		// The loading page puts the message bar on stageTransition once the atlas is loaded.
		if (_page != null && _page.type == PageTypes.GamePage)
		{
			MessageBar.instance.Update(time);
		}

		if (_particleSystems != null)
		{
			_particleSystems.Update(time, 0, 0);
		}
	}

	public void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			PageGame pageGame = _page as PageGame;

			if (pageGame != null)
			{
				pageGame.pauseRequested = true;
			}
		}
		else
		{
			// A new session; a start is one too, since the session's figures are not saved.
			if (!Stats.instance.skipNextSessionReset)
			{
				Stats.instance.scoreSessionRecord = 0;
			}

			Stats.instance.skipNextSessionReset = false;
		}
	}

	public void GoToPage(PageTypes type)
	{
		if ((_page != null && _page.type == type) || (_nextPage != null && _nextPage.type == type))
		{
			return;
		}

		_nextPage = type == PageTypes.LoadingPage ? (Page)new LoadingPage() : new PageGame();

		if (_page == null)
		{
			_transition = new TransitionInstant(_page, _nextPage);
		}
		else
		{
			_transition = new TransitionCrossFade(_page, _nextPage, Color.black);
		}

		stageTransition.AddChild(_transition);
	}

	public void DoConfettiBurst(float x, float y, float size)
	{
		if (_particleSystems == null)
		{
			_particleSystems = new ParticleSystems(128, 4);
			_particleLayer = new FContainer();
			stageTransition.AddChild(_particleLayer);
		}

		ParticleEmitter emitter = _particleSystems.AddParticleEmitter("Particles/Particle", _particleLayer);
		Effects.InitEmitter_Line_Star_Blast(emitter, new Vector2(x, y), size);
	}

	public void Flash()
	{
		FSprite flash = new FSprite(Futile.whiteElement);
		flash.width = Futile.screen.width;
		flash.height = Futile.screen.height;
		stageTransition.AddChild(flash);

		Go.to(flash, 0.5f, new TweenConfig().floatProp("alpha", 0.0f).removeWhenComplete());
	}
}
