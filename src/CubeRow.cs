/*
 * Draws a row of isometric cubes as one facet mesh, four triangles per cube, using the "Cube" or
 * "Cube_Shadow" atlas element and a shader shared by all rows. Callers fill the row with AddCube
 * and empty it with RemoveCubes, and both only mark the mesh dirty. Redraw, driven by the node
 * tree, turns matrix, alpha and depth changes into the same dirty flag. PopulateRenderLayer then
 * rewrites the vertices, UVs and colors into five cube slots. Stage events are passed from this
 * node to every cube it holds.
 */
using System.Collections.Generic;

using UnityEngine;

public class CubeRow : FFacetNode
{
    private FAtlasElement _elementCube;
    private FAtlasElement _elementCubeShadow;
    /// <summary>
    /// Set by any change that needs the vertices rebuilt and cleared only when PopulateRenderLayer
    /// actually writes them. A change made while off stage is therefore applied once the node is on
    /// stage and redrawn.
    /// </summary>
    private bool _isMeshDirty;
    /// <summary>
    /// Pixel size of the Cube element's source rectangle; the shadow element is drawn with these
    /// same dimensions.
    /// </summary>
    private float _cubeWidth;
    private float _cubeHeight;

    /// <summary>
    /// These hide the base node's color fields, and Redraw stores the alpha-multiplied color in
    /// _alphaColor.
    /// </summary>
    protected new UnityEngine.Color _color = Futile.white;
    protected new UnityEngine.Color _alphaColor = Futile.white;

    private List<Cube> _cubes = new List<Cube>();

    /// <summary>
    /// Created on the first construction and reused by every later row, so all rows render with one
    /// FShader instance.
    /// </summary>
    private static FShader _cubeShader;
    
    public CubeRow () : base()
    {
        _elementCube = Futile.atlasManager.GetElementWithName("Cube");
        _elementCubeShadow = Futile.atlasManager.GetElementWithName("Cube_Shadow");

        _cubeWidth = _elementCube.sourceRect.width;
        _cubeHeight = _elementCube.sourceRect.height;
        
        // Reserves 20 triangle facets, four for each of the five cube slots that
        // PopulateRenderLayer writes.
        Init(FFacetType.Triangle, _elementCube.atlas, 20);
        
        _isMeshDirty = true;
        
        if (_cubeShader == null)
        {
            _cubeShader = new FShader("Cube", Shader.Find("Qubes/Cube"));
        }
        
        shader = _cubeShader;
    }
    
    public override void HandleAddedToStage()
    {
        // Cubes are told first, then the base node's stage handling runs.
        foreach(Cube cube in _cubes)
        {
            cube.AddedToStage();
        }
        
        base.HandleAddedToStage();
    }
    
    public void RemovedFromStage()
    {
        // Passes the departure from the stage to each cube; the list is kept, so the cubes stay in
        // the row.
        foreach(Cube cube in _cubes)
        {
            cube.RemovedFromStage();
        }
    }
    
    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        // The flags are copied before UpdateDepthMatrixAlpha refreshes the concatenated matrix and
        // alpha, so a change pending when Redraw started still dirties the mesh.
        bool isMatrixDirty = _isMatrixDirty;
        bool isAlphaDirty = _isAlphaDirty;
        
        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
        
        // A depth update can move this node's facets in the render layer and change
        // _firstFacetIndex, so the vertices must be rewritten at the new position.
        if(shouldUpdateDepth) UpdateFacets();
        
        if(isMatrixDirty || shouldForceDirty || shouldUpdateDepth) _isMeshDirty = true;
        if(isAlphaDirty || shouldForceDirty) {
            _isMeshDirty = true;
            _color.ApplyMultipliedAlpha(ref _alphaColor, _concatenatedAlpha);
        }

        if(_isMeshDirty) PopulateRenderLayer();
    }
    
    public override void PopulateRenderLayer()
    {
        // Nothing is written until the node is on stage and owns facets. _isMeshDirty stays set,
        // so the rebuild happens on a later Redraw.
        if(_isOnStage && _firstFacetIndex != -1)
        {
            _isMeshDirty = false;
            
            Vector3[] vertices = _renderLayer.vertices;
            Vector2[] uvs = _renderLayer.uvs;
            Color[] alphas = _renderLayer.colors;
            
            // These are the six outline points of the cube silhouette in local space: top,
            // upper-left, upper-right, lower-left, lower-right and bottom. For a 64 by 64 element
            // they are (0,32), (-32,16), (32,16), (-32,-16), (32,-16) and (0,-32).
            float x0 = 0;
            float y0 = _cubeHeight * 0.5f;

            float x1 = -_cubeWidth * 0.5f;
            float y1 = _cubeHeight * 0.25f;
            
            float x2 = _cubeWidth * 0.5f;;
            float y2 = y1;

            float x3 = x1;
            float y3 = -_cubeHeight * 0.25f;
            
            float x4 = x2;
            float y4 = y3;

            float x5 = 0;
            float y5 = -_cubeHeight * 0.5f;

            // Each triangle facet owns three consecutive vertices, so the first facet index times
            // three is the first vertex; facet 40 starts at vertex 120.
            int vA = _firstFacetIndex * 3;
            int vB = vA + 1;
            int vC = vA + 2;

            int cubesPopulated = 0;

            // Invisible cubes are skipped without using a slot, so the visible cubes after them
            // move forward in the vertex buffer.
            foreach(Cube cube in _cubes)
            {
                if(cube.isVisible)
                {
                    Color color = cube.color;
                    FAtlasElement element = cube.shadowOn ? _elementCubeShadow : _elementCube;

                    // The UV points mirror the geometry. The side points sit three quarters and
                    // one quarter of the way up the element, which matches y = h/4 and y = -h/4 on
                    // a height running from -h/2 to h/2.
                    float uvWidth = element.uvRect.width;
                    float uvHeight = element.uvRect.height;

                    float uvCenter = element.uvTopLeft.x + uvWidth * 0.5f;
                    float uvTop = element.uvTopLeft.y;

                    float uvLeft = element.uvTopLeft.x;
                    float uvTopLeft = element.uvBottomLeft.y + uvHeight * 0.75f;

                    float uvRight = element.uvTopRight.x;
                    float uvTopRight = uvTopLeft;

                    float uvCenterLeft = uvLeft;
                    float uvBottomLeft = element.uvBottomLeft.y + uvHeight * 0.25f;

                    float uvCenterRight = uvRight;
                    float uvBottomRight = uvBottomLeft;

                    float uvMiddle = uvCenter;
                    float uvBottom = element.uvBottomLeft.y;
                    
                    // The four triangles form a strip over the six points: (top, upper-left,
                    // upper-right), (upper-left, upper-right, lower-left), (upper-right,
                    // lower-left, lower-right) and (lower-left, lower-right, bottom). Each point
                    // is scaled about the cube's center, shifted by cube.x and cube.offsetY, then
                    // mapped through the node's matrix.
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vA],
                        new Vector2(x0 * cube.scale + cube.x,
                                    y0 * cube.scale + cube.offsetY),
                        _meshZ);
                    
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vB],
                        new Vector2(x1 * cube.scale + cube.x,
                                    y1 * cube.scale + cube.offsetY),
                        _meshZ);
                    
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vC],
                        new Vector2(x2 * cube.scale + cube.x,
                                    y2 * cube.scale + cube.offsetY),
                        _meshZ);

                    uvs[vA] = new Vector2(uvCenter, uvTop);
                    uvs[vB] = new Vector2(uvLeft, uvTopLeft);
                    uvs[vC] = new Vector2(uvRight,uvTopRight);
                    
                    // The cube's own color goes straight into every vertex of its triangles.
                    alphas[vA] = color;
                    alphas[vB] = color;
                    alphas[vC] = color;
                    
                    // Step to the three vertices of the cube's next triangle.
                    vA += 3;
                    vB += 3;
                    vC += 3;
                    
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vA],
                        new Vector2(x1 * cube.scale + cube.x,
                                    y1 * cube.scale + cube.offsetY),
                        _meshZ);
                    
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vB],
                        new Vector2(x2 * cube.scale + cube.x,
                                    y2 * cube.scale + cube.offsetY),
                        _meshZ);
                    
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vC],
                        new Vector2(x3 * cube.scale + cube.x,
                                    y3 * cube.scale + cube.offsetY),
                        _meshZ);

                    uvs[vA] = new Vector2(uvLeft, uvTopLeft);
                    uvs[vB] = new Vector2(uvRight,uvTopRight);
                    uvs[vC] = new Vector2(uvCenterLeft, uvBottomLeft);
                    
                    alphas[vA] = color;
                    alphas[vB] = color;
                    alphas[vC] = color;
                    
                    vA += 3;
                    vB += 3;
                    vC += 3;
                    
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vA],
                        new Vector2(x2 * cube.scale + cube.x,
                                    y2 * cube.scale + cube.offsetY),
                        _meshZ);
                    
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vB],
                        new Vector2(x3 * cube.scale + cube.x,
                                    y3 * cube.scale + cube.offsetY),
                        _meshZ);
                    
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vC],
                        new Vector2(x4 * cube.scale + cube.x,
                                    y4 * cube.scale + cube.offsetY),
                        _meshZ);

                    uvs[vA] = new Vector2(uvRight, uvTopRight);
                    uvs[vB] = new Vector2(uvCenterLeft, uvBottomLeft);
                    uvs[vC] = new Vector2(uvCenterRight, uvBottomRight);
                    
                    alphas[vA] = color;
                    alphas[vB] = color;
                    alphas[vC] = color;
                    
                    vA += 3;
                    vB += 3;
                    vC += 3;

                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vA],
                        new Vector2(x3 * cube.scale + cube.x,
                                    y3 * cube.scale + cube.offsetY),
                        _meshZ);
                    
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vB],
                        new Vector2(x4 * cube.scale + cube.x,
                                    y4 * cube.scale + cube.offsetY),
                        _meshZ);
                    
                    _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vC],
                        new Vector2(x5 * cube.scale + cube.x,
                                    y5 * cube.scale + cube.offsetY),
                        _meshZ);

                    uvs[vA] = new Vector2(uvCenterLeft, uvBottomLeft);
                    uvs[vB] = new Vector2(uvCenterRight, uvBottomRight);
                    uvs[vC] = new Vector2(uvMiddle, uvBottom);

                    alphas[vA] = color;
                    alphas[vB] = color;
                    alphas[vC] = color;
                    
                    vA += 3;
                    vB += 3;
                    vC += 3;
                    
                    cubesPopulated++;
                }
            }
            
            // If there is not an available cube, fill the remaining spots with values to ensure consistency and prevent errors
            for(int i = cubesPopulated; i < 5; i++)
            {
                // Each empty slot gets four triangles whose vertices all map the local origin
                // through the matrix, so the triangles have no area. Their UVs and colors keep
                // whatever values they held before.
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vA], Vector2.zero, _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vB], Vector2.zero, _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vC], Vector2.zero, _meshZ);
                vA += 3;
                vB += 3;
                vC += 3;
                
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vA], Vector2.zero, _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vB], Vector2.zero, _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vC], Vector2.zero, _meshZ);
                vA += 3;
                vB += 3;
                vC += 3;
                
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vA], Vector2.zero, _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vB], Vector2.zero, _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vC], Vector2.zero, _meshZ);
                vA += 3;
                vB += 3;
                vC += 3;

                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vA], Vector2.zero, _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vB], Vector2.zero, _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vC], Vector2.zero, _meshZ);
                vA += 3;
                vB += 3;
                vC += 3;
            }
            
            // Marks the render layer's vertices as changed once every slot has been written.
            _renderLayer.HandleVertsChange();
        }
    }
    
    /// <summary>
    /// Returns the live list, so changes made through it don't set the dirty flag; call MakeDirty
    /// afterwards.
    /// </summary>
    public List<Cube> cubes { get { return _cubes;} }
    
    public void AddCube(Cube cube)
    {
        // The row takes the y of each cube added, so it ends at the last cube's y. Within the row,
        // cubes are placed by cube.x and cube.offsetY.
        y = cube.y;
        
        _cubes.Add(cube);
        // This only flags the mesh; the geometry changes on the next Redraw.
        _isMeshDirty = true;
    }
    
    public void RemoveCubes()
    {
        // Each cube's back-reference is cleared before the list is emptied, so no cube still
        // points at this row.
        foreach(Cube cube in _cubes)
        {
            cube.cubeRow = null;
        }
        
        _cubes.Clear();
        _isMeshDirty = true;
    }
    
    public void MakeDirty()
    {
        // For changes the row can't see, such as a cube's color, scale or visibility, to force a
        // rebuild on the next Redraw.
        _isMeshDirty = true;
    }
}
