/*
 * Base screen container that stores the screen's top and bottom edges and registers HandleUpdate
 * for per-frame calls; subclasses override its empty lifecycle methods.
 */
using UnityEngine;

public class Page : FContainer
{
	public PageTypes type;

	protected float _topY;
	protected float _bottomY;

	public Page(PageTypes type)
	{
		this.type = type;

		_topY = Futile.screen.halfHeight;
		_bottomY = -Futile.screen.halfHeight;

		ListenForUpdate(HandleUpdate);
	}

	public virtual void Destroy()
	{

	}

	public virtual void Start()
	{
	}

	public virtual void Begin()
	{
	}

	public virtual void HandleUpdate()
	{
	}


	public float topY
	{
		get { return _topY; }
	}

	public float bottomY
	{
		get { return _bottomY; }
	}
}
