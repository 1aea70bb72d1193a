// Stand-in for the Futile 2D framework's Futile component: sets up the screen, stages, atlases and touches, ticks updates, redraws, and describes the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Futile : MonoBehaviour
{
	public delegate void FutileUpdateDelegate();

	public static Futile instance;
	public static FScreen screen;
	public static FAtlasManager atlasManager;
	public static FStage stage;
	public static FTouchManager touchManager;
	public static FAtlasElement whiteElement;
	public static Color white;

	internal static List<FStage> stages = new List<FStage>();
	internal static int nextNodeDepth;

	public event FutileUpdateDelegate SignalUpdate;

	private Camera _camera;

	public Futile()
	{
		instance = this;
	}

	public Camera camera
	{
		get { return _camera; }
	}

	public void Init(float width, float height)
	{
		screen = new FScreen(width, height);
		atlasManager = new FAtlasManager();
		touchManager = new FTouchManager();
		whiteElement = atlasManager.GetElementWithName("Futile_White");
		white = Color.white;
		_camera = new Camera();
		_camera.backgroundColor = Color.black;
		stages = new List<FStage>();
		stage = new FStage("Futile.stage");
		AddStage(stage);
	}

	// A later stage draws, and takes touches, above the earlier ones.
	public static void AddStage(FStage newStage)
	{
		stages.Add(newStage);
		newStage.HandleAddedToStage();
	}

	public void Update()
	{
		if (SignalUpdate != null)
		{
			SignalUpdate();
		}
	}

	public void LateUpdate()
	{
		nextNodeDepth = 0;
		foreach (FStage eachStage in stages.ToArray())
		{
			eachStage.RedrawStage();
		}
	}

	// Lines: the background colour, then each visible label and sprite on screen, stage by stage, depth-first (the topmost last).
	public List<string> DescribeScreen()
	{
		List<string> lines = new List<string>();
		Color background = _camera != null ? _camera.backgroundColor : Color.black;
		lines.Add("background #" + ToHexByte(background.r) + ToHexByte(background.g) + ToHexByte(background.b));
		foreach (FStage eachStage in stages)
		{
			Describe(eachStage, new FMatrix(), 1, lines);
		}
		return lines;
	}

	private static string ToHexByte(float component)
	{
		int value = (int)Math.Round(Math.Max(0f, Math.Min(1f, component)) * 255f, MidpointRounding.AwayFromZero);
		return value.ToString("X2", CultureInfo.InvariantCulture);
	}

	private static void Describe(FNode node, FMatrix parentMatrix, float parentAlpha, List<string> lines)
	{
		// A node scaled to nothing (a closed banner) draws nothing, nor do its children.
		if (!node.isVisible || node.scaleX == 0 || node.scaleY == 0)
		{
			return;
		}
		FMatrix matrix = new FMatrix();
		matrix.ConcatAndCopyValues(parentMatrix, node.MakeLocalMatrix());
		float alpha = parentAlpha * node.alpha;

		if (alpha > 0.01f && (node is FLabel || node is FSprite))
		{
			Vector2 position = matrix.Apply(new Vector2(0, 0));
			if (Math.Abs(position.x) <= screen.halfWidth && Math.Abs(position.y) <= screen.halfHeight)
			{
				string place = Round(position.x) + "," + Round(position.y);
				FLabel label = node as FLabel;
				if (label != null)
				{
					lines.Add("label \"" + label.text.Replace("\r", "").Replace("\n", "\\n") + "\" " + place);
				}
				else
				{
					FSprite sprite = (FSprite)node;
					lines.Add("sprite " + sprite.element.name + " " + place);
				}
			}
		}

		FContainer container = node as FContainer;
		if (container != null)
		{
			foreach (FNode child in container.childNodes)
			{
				Describe(child, matrix, alpha, lines);
			}
		}
	}

	private static string Round(float value)
	{
		int rounded = (int)Math.Round(value, MidpointRounding.AwayFromZero);
		return rounded.ToString(CultureInfo.InvariantCulture);
	}
}
