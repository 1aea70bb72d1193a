/*
 * Draws a ribbon along a fixed-length history of positions, one quad for each pair of neighbouring
 * points. AddPoint records positions, starting a new point at most once per pointAddRate seconds.
 * UpdateLocalVertices gives each point top and bottom edge positions, and PopulateRenderLayer
 * writes the quads, stretching the texture along the trail and fading the oldest end. Update must
 * run every frame: it counts down the point timer, applies the offset, widens or narrows the
 * points, and drives the fade after StartRemove.
 */
using UnityEngine;

public class TrailElement
{
	public Vector2 pos;
	public Vector2 top;
	public Vector2 bottom;
	public float width;
	
	public TrailElement(Vector2 pos, float width)
	{
		this.pos = pos;
		
		top = pos;
		bottom = pos;
		
		this.width = width;
	}
}

public class Trail : FSprite
{
	private int _length;
	private int _fadeOutPoints;
	/// <summary>
	/// The oldest point sits at index 0 and the newest at _pointCount-1; once the array is full,
	/// AddPoint shifts every entry down one place.
	/// </summary>
	private TrailElement[] _points;
	
	private int _pointCount;
	
	private float _lastPointAddedTime;
	private float _trailWidth;
	private float _pointAddRate;
	private float _expandSpeed;
	
	private TrailStates _state;
	private float _progress;
	
	private float _offsetX;
	private float _offsetY;
	private float _baseAlpha;
	
	public Trail(string elementName, int length, Vector2 startPos, float baseAlpha = 1.0f) : base(elementName)
	{
		_length = length;
		_points = new TrailElement[length];
		_pointAddRate = 0.025f;
		
		// Asks for length-1 quad facets, one for each gap between neighbouring points.
		Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), _length-1);
		
		// The default width is the source height of the sprite element.
		_trailWidth = element.sourceSize.y;
		_expandSpeed = 0;
		
		Reset(startPos, baseAlpha);
	}
	
	public void Reset(Vector2 startPos, float alpha)
	{
		for(int i = 0; i < _length; i++)
		{
			// Clearing the timer before each call makes AddPoint store a new point every time, so
			// the whole trail starts piled on startPos.
			_lastPointAddedTime = 0;
			AddPoint(startPos.x, startPos.y);
		}
		// Arming the timer afterwards means AddPoint calls during the next pointAddRate seconds
		// only move the newest point.
		_lastPointAddedTime = _pointAddRate;
		
		_state = TrailStates.TrailState_Normal;
		_progress = 0;
		
		_alpha = alpha;
		_baseAlpha = alpha;
		_isAlphaDirty = true;
		_areLocalVerticesDirty = true;
		
		UpdateLocalVertices();
	}
	
	public override void UpdateLocalVertices()
	{
		_areLocalVerticesDirty = false;
		
		float scale = 1.0f;
		// The first point has no earlier neighbour, so it takes its direction from the second
		// point.
		if(_pointCount > 1)
		{
			TrailElement startPoint = _points[0];
			TrailElement endPoint = _points[1];
			
			Vector2 line = startPoint.pos - endPoint.pos;
			Vector2 lineDir = line.normalized;
			// Rotates the direction by 90 degrees; the edges sit half a width away on each side of
			// the point.
			Vector2 lineNormal = new Vector2(-lineDir.y, lineDir.x);
			
			Vector2 width = lineNormal * (startPoint.width*0.5f * scale);
			startPoint.top = startPoint.pos - width;
			startPoint.bottom = startPoint.pos + width;
			
			// The offset passed to Update is subtracted from every edge, moving the whole ribbon
			// without touching the stored positions.
			startPoint.top.x -= _offsetX;
			startPoint.top.y -= _offsetY;
			startPoint.bottom.x -= _offsetX;
			startPoint.bottom.y -= _offsetY;
		}
		
		for(int i = 1; i < _pointCount; i++)
		{
			TrailElement point = _points[i];
			TrailElement prevPoint = _points[i-1];
			
			Vector2 line = prevPoint.pos - point.pos;
			Vector2 lineDir = line.normalized;
			Vector2 lineNormal = new Vector2(-lineDir.y, lineDir.x);
			
			Vector2 width = lineNormal * (point.width*0.5f * scale);
			point.top = point.pos - width;
			point.bottom = point.pos + width;
			
			point.top.x -= _offsetX;
			point.top.y -= _offsetY;
			point.bottom.x -= _offsetX;
			point.bottom.y -= _offsetY;
		}
		
		_isMeshDirty = true;
	}
	
	//Trigger a refresh of the mesh vertex data the next update cycle
	public void Refresh()
	{
		_areLocalVerticesDirty = true;
	}
	
	public void Update(float offsetX, float offsetY)
	{
		// Counts down toward the next moment AddPoint may start a new point.
		_lastPointAddedTime -= QubesMain.time;
		
		_offsetX = offsetX;
		_offsetY = offsetY;
		Refresh();
		
		if(_expandSpeed != 0)
		{
			for(int i = 0; i < _pointCount; i++)
			{
				TrailElement point = _points[i];
				// expandSpeed widens or narrows every point by that many units per second, and
				// widths never drop below zero.
				point.width += _expandSpeed * QubesMain.time;
				if(point.width < 0)
					point.width = 0;
			}
		}
		
		if(_state == TrailStates.TrailState_Removing)
		{
			// Fades from the base alpha to 0 in about a third of a second, then marks the trail
			// Obsolete.
			_progress += QubesMain.time * 3;
			alpha = Mathf.Lerp(_baseAlpha, 0, _progress);
			
			if(_progress >= 1)
			{
				_progress = 0;
				_state = TrailStates.TrailState_Obsolete;
			}
		}
	}
	
	public override void PopulateRenderLayer()
	{
		if(_isOnStage && _firstFacetIndex != -1)
		{
			_isMeshDirty = false;
			
			int currentVertexIndex = _firstFacetIndex*4;
			
			Color fullColor = new Color(color.r, color.g, color.b, alpha);
			Color fadeColor = new Color(color.r, color.g, color.b, 0);
			
			for(int i = 0; i < _pointCount-1; i++)
			{
				TrailElement point = _points[i];
				TrailElement nextPoint = _points[i+1];
				
				int v2 = currentVertexIndex+1;
				int v3 = currentVertexIndex+2;
				int v4 = currentVertexIndex+3;
				
				Vector3[] vertices = _renderLayer.vertices;
				Vector2[] uvs = _renderLayer.uvs;
				Color[] colors = _renderLayer.colors;
				
				//Collapse segments that jump too far
				if(Mathf.Abs(point.pos.x - nextPoint.pos.x) > 30 || Mathf.Abs(point.pos.y - nextPoint.pos.y) > 30)
				{
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[currentVertexIndex], Vector2.zero, 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[v2], Vector2.zero, 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[v3], Vector2.zero, 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[v4], Vector2.zero, 0);
				}else{
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[currentVertexIndex], point.top, 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[v2], nextPoint.top, 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[v3], nextPoint.bottom, 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[v4], point.bottom, 0);
				}
				
				// The texture spans the whole trail: with 5 points, segment 1 covers the range
				// 0.25 to 0.5 of the element width.
				float uvStart = (float)i / (_pointCount-1);
				float uvEnd = (float)(i+1) / (_pointCount-1);
				float uvWidth = _element.uvTopRight.x - _element.uvTopLeft.x;
				
				uvs[currentVertexIndex].x = _element.uvTopLeft.x + uvWidth * uvStart;
				uvs[currentVertexIndex].y = _element.uvTopLeft.y;
				
				uvs[v2].x = _element.uvTopLeft.x + uvWidth * uvEnd;
				uvs[v2].y = _element.uvTopRight.y;
				
				uvs[v3].x = _element.uvBottomLeft.x + uvWidth * uvEnd;
				uvs[v3].y = _element.uvBottomRight.y;
				
				uvs[v4].x = _element.uvBottomLeft.x + uvWidth * uvStart;
				uvs[v4].y = _element.uvBottomLeft.y;
				
				float alpha1 = 1;
				float alpha2 = 1;
				// Only the first fadeOutPoints segments at the oldest end fade: with 4, segment 0
				// runs from alpha 0 to 0.25 and segment 3 from 0.75 to 1.
				if(i < _fadeOutPoints)
				{
					alpha1 = (float)i / _fadeOutPoints;
					alpha2 = (float)(i+1) / _fadeOutPoints;
				}
				
				if(alpha1 < 1 || alpha2 < 1)
				{
					Color c1 = Color.Lerp(fadeColor, fullColor, alpha1);
					Color c2 = Color.Lerp(fadeColor, fullColor, alpha2);
					
					colors[currentVertexIndex] = c1;
					colors[v2] = c2;
					colors[v3] = c2;
					colors[v4] = c1;
				}else{
					colors[currentVertexIndex] = fullColor;
					colors[v2] = fullColor;
					colors[v3] = fullColor;
					colors[v4] = fullColor;
				}
				
				currentVertexIndex += 4;
			}
			
			_renderLayer.HandleVertsChange();
		}
	}
	
	public void AddPoint(float x, float y)
	{
		// Inside the add interval only the newest point is moved and reset to the current width.
		// Otherwise a point is appended, or the array shifts down once it is full.
		if(_lastPointAddedTime > 0)
		{
			_points[_pointCount-1].pos.x = x;
			_points[_pointCount-1].pos.y = y;
			_points[_pointCount-1].width = _trailWidth;
		}else{
			if(_pointCount < _length)
			{
				_points[_pointCount] = new TrailElement(new Vector2(x, y), _trailWidth);
				++_pointCount;
			}else{
				for(int i = 0; i < _points.Length-1; i++)
				{
					_points[i].pos.x = _points[i+1].pos.x;
					_points[i].pos.y = _points[i+1].pos.y;
					_points[i].width = _points[i+1].width;
				}
				
				_points[_pointCount-1].pos.x = x;
				_points[_pointCount-1].pos.y = y;
				_points[_pointCount-1].width = _trailWidth;
			}
			
			_lastPointAddedTime = _pointAddRate;
		}
		
		Refresh();
	}
	
	public float baseAlpha
	{
		set{_baseAlpha = value;}
	}
	
	public void StartRemove()
	{
		_state = TrailStates.TrailState_Removing;
		_progress = 0;
	}
	
	public virtual float trailWidth
	{
		get{return _trailWidth;}
		set{_trailWidth = value;}
	}
	
	public virtual float pointAddRate
	{
		get{return _pointAddRate;}
		set{_pointAddRate = value;}
	}
	
	public virtual int fadeOutPoints
	{
		get{return _fadeOutPoints;}
		set{_fadeOutPoints = value;}
	}
	
	public virtual TrailStates state
	{
		get{return _state;}
		set{_state = value;}
	}
	
	public virtual float expandSpeed
	{
		get{return _expandSpeed;}
		set{_expandSpeed = value;}
	}
}
