/*
 * A sprite that repeats one atlas element over a tilesX by tilesY grid, drawing one quad per tile.
 * The constructor reserves the quads and builds the local corner grid. UpdateLocalVertices lays
 * out the grid around the anchor. PopulateRenderLayer writes the colour, the transformed positions
 * and the full element UVs of every tile into the render layer. Refresh marks the mesh dirty so
 * that it is written again.
 */
using UnityEngine;

public class TiledSprite : FSprite
{
    /// <summary>
    /// Four local corners per tile, in the order top-left, top-right, bottom-right, bottom-left,
    /// matching the UV order written in PopulateRenderLayer.
    /// </summary>
    private Vector2[] _gridVertices;
    private int _nrOfVertices;

    private int _tilesX;
    private int _tilesY;

    /// <summary>
    /// Sizes everything from the grid: a 3×2 grid gets 6 quads and 24 vertices.
    /// </summary>
    public TiledSprite(string elementName, int tilesX, int tilesY) {
        _tilesX = tilesX;
        _tilesY = tilesY;

        int nrOfQuads = tilesX * tilesY;
        Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), nrOfQuads);

        _nrOfVertices = tilesX * tilesY * 4;
        _gridVertices = new Vector2[_nrOfVertices];

        _isAlphaDirty = true;
        UpdateLocalVertices();
    }

    public void Refresh() {
        _isMeshDirty = true;
    }

    override public void UpdateLocalVertices() {
        // Skips any call made before the grid array exists in the constructor; the constructor
        // calls this again once the array is allocated.
        if(_gridVertices != null) {
            // The total size is the element size times the tile counts. For a 32×16 element and a
            // 4×2 grid: 128×32. With anchor 0.5, left is -64 and bottom is -16, and each tile is
            // 32 wide again.
            float totalWidth = element.sourceSize.x * _tilesX;
            float totalHeight = element.sourceSize.y * _tilesY;
            
            float left = - _anchorX * totalWidth;
            float bottom = - _anchorY * totalHeight;
            
            float tileWidth = totalWidth / _tilesX;
            float tileHeight = totalHeight / _tilesY;
            
            // Tiles are numbered row by row from the bottom, so tile (xx, yy) owns vertices
            // tileIndex*4 to tileIndex*4+3.
            for(int yy = 0; yy < _tilesY; ++yy) {
                for(int xx = 0; xx < _tilesX; ++xx) {
                    int tileIndex = yy * _tilesX + xx;
                    
                    int index0 = tileIndex * 4 + 0;
                    int index1 = tileIndex * 4 + 1;
                    int index2 = tileIndex * 4 + 2;
                    int index3 = tileIndex * 4 + 3;
                    
                    // index0 is the tile's top-left corner; the following pairs are top-right,
                    // bottom-right and bottom-left.
                    _gridVertices[index0].x = left + tileWidth * xx;
                    _gridVertices[index0].y = bottom + tileHeight * yy + tileHeight;
                    
                    _gridVertices[index1].x = left + tileWidth * xx + tileWidth;
                    _gridVertices[index1].y = bottom + tileHeight * yy + tileHeight;
                    
                    _gridVertices[index2].x = left + tileWidth * xx + tileWidth;
                    _gridVertices[index2].y = bottom + tileHeight * yy;
                    
                    _gridVertices[index3].x = left + tileWidth * xx;
                    _gridVertices[index3].y = bottom + tileHeight * yy;
                }
            }
        }
        
        // Runs after the grid is filled.
        base.UpdateLocalVertices();
    }

    override public void PopulateRenderLayer()
    {
        // Writes only while on stage and once facets have been assigned (index not -1).
        if(_isOnStage && _firstFacetIndex != -1)
        {
            _isMeshDirty = false;
            
            // Each quad facet owns four consecutive vertices in the render layer.
            int firstVertexIndex = _firstFacetIndex * 4;
            
            Color[] colors = _renderLayer.colors;
            
            for(int yy = 0; yy < _tilesY; ++yy) {
                for(int xx = 0; xx < _tilesX; ++xx) {
                    int tileIndex = yy * _tilesX + xx;
                    
                    int index0 = firstVertexIndex + tileIndex * 4 + 0;
                    int index1 = firstVertexIndex + tileIndex * 4 + 1;
                    int index2 = firstVertexIndex + tileIndex * 4 + 2;
                    int index3 = firstVertexIndex + tileIndex * 4 + 3;

                    // Every vertex of every tile gets the same colour, with alpha applied.
                    colors[index0] = _alphaColor;
                    colors[index1] = _alphaColor;
                    colors[index2] = _alphaColor;
                    colors[index3] = _alphaColor;
                }
            }

			Vector3[] verts = _renderLayer.vertices;
            
            for(int yy = 0; yy < _tilesY; ++yy) {
                for(int xx = 0; xx < _tilesX; ++xx) {
                    int tileIndex = yy * _tilesX + xx;
                    
                    int index0 = firstVertexIndex + tileIndex * 4 + 0;
                    int index1 = firstVertexIndex + tileIndex * 4 + 1;
                    int index2 = firstVertexIndex + tileIndex * 4 + 2;
                    int index3 = firstVertexIndex + tileIndex * 4 + 3;
                    
					// _gridVertices is indexed from zero, so the layer offset is subtracted to
					// find the matching local corner.
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[index0], _gridVertices[index0-firstVertexIndex], 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[index1], _gridVertices[index1-firstVertexIndex], 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[index2], _gridVertices[index2-firstVertexIndex], 0);
					_concatenatedMatrix.ApplyVector3FromLocalVector2(ref verts[index3], _gridVertices[index3-firstVertexIndex], 0);
                }
            }
            
            Vector2[] uvs = _renderLayer.uvs;
            
            for(int yy = 0; yy < _tilesY; ++yy) {
                for(int xx = 0; xx < _tilesX; ++xx) {
                    int tileIndex = yy * _tilesX + xx;
                    
                    int index0 = firstVertexIndex + tileIndex * 4 + 0;
                    int index1 = firstVertexIndex + tileIndex * 4 + 1;
                    int index2 = firstVertexIndex + tileIndex * 4 + 2;
                    int index3 = firstVertexIndex + tileIndex * 4 + 3;

                    // Each tile gets the element's full UV rectangle, so the texture repeats per
                    // tile instead of stretching over the whole sprite.
                    uvs[index0] = _element.uvTopLeft;
                    uvs[index1] = _element.uvTopRight;
                    uvs[index2] = _element.uvBottomRight;
                    uvs[index3] = _element.uvBottomLeft;
                }
            }
            
            // Tells the render layer that its arrays have changed.
            _renderLayer.HandleVertsChange();
        }        
    }

    public virtual int tilesX {
        get {return _tilesX;}
    }
    public virtual int tilesY {
        get {return _tilesY;}
    }
}
