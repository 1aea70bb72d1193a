/*
 * Renders a ring as a Futile facet node. The ring is built from _nrOfSections wedges, and each
 * wedge is a quad made of two triangles between the inner radius (_radius − _thickness) and the
 * outer radius. Redraw works out whether the mesh is stale from the node's matrix, alpha and depth
 * flags and from this class's own _isMeshDirty. PopulateRenderLayer then writes positions, UVs and
 * colours into the render layer. The radius and color setters only raise flags, so the rebuild
 * happens on the next Redraw.
 */
using UnityEngine;

public class Circle : FFacetNode
{
    protected Color _color = Futile.white;
    protected Color _alphaColor = Futile.white;

    private FAtlasElement _element;

    private float _radius;
    private float _thickness;
    /// <summary>
    /// Number of wedges. It fixes the facet count at creation, so changing it later would not
    /// resize the mesh.
    /// </summary>
    private int _nrOfSections;

    /// <summary>
    /// Set by the constructor, by Redraw and by the radius setter. It is cleared only when
    /// PopulateRenderLayer actually writes the mesh.
    /// </summary>
    private bool _isMeshDirty;

    public Circle(string elementName, float radius, float thickness, int nrOfSections)
    {
        _element = Futile.atlasManager.GetElementWithName(elementName);

        this._radius = radius;
        this._thickness = thickness;
        this._nrOfSections = nrOfSections;

        // Two triangles per wedge. For example, 60 sections need 120 triangle facets, which is 360
        // vertices.
        Init(FFacetType.Triangle, _element.atlas, nrOfSections * 2);

        _isMeshDirty = true;
    }

    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        // The flags are read before UpdateDepthMatrixAlpha runs, so the checks below see them as
        // they were on entry.
        bool wasMatrixDirty = _isMatrixDirty;
        bool wasAlphaDirty = _isAlphaDirty;

        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);

        if (shouldUpdateDepth)
        {
            // A depth update can move this node's facets to a new place in the render layer, so
            // the facet range is requested again.
            UpdateFacets();
        }

        // Vertex positions are baked through _concatenatedMatrix, so any transform change needs a
        // rebuild.
        if (wasMatrixDirty || shouldForceDirty || shouldUpdateDepth)
        {
            _isMeshDirty = true;
        }

        if (wasAlphaDirty || shouldForceDirty)
        {
            _isMeshDirty = true;
            // _alphaColor is the colour actually written to the vertices, worked out from _color
            // and _concatenatedAlpha. This is why the color setter only needs to raise
            // _isAlphaDirty.
            _color.ApplyMultipliedAlpha(ref _alphaColor, _concatenatedAlpha);
        }

        if (_isMeshDirty)
        {
            PopulateRenderLayer();
        }
    }

    public override void PopulateRenderLayer()
    {
        // Off stage, or with no facets assigned yet, nothing is written. _isMeshDirty then stays
        // set, so the rebuild happens on a later Redraw.
        if (_isOnStage && _firstFacetIndex != -1)
        {
            _isMeshDirty = false;

            var vertices = _renderLayer.vertices;
            var uvs = _renderLayer.uvs;
            var colors = _renderLayer.colors;

            //Values of 5-6 and above seem to generate a good approximation of a circle for normal use.
            float sectionAngleInRadians = (Mathf.PI * 2) / _nrOfSections;

            // Each triangle facet takes three vertices, so this node's first vertex is facet index
            // × 3.
            int vertexIndex = _firstFacetIndex * 3;

            //Radially distribute vertices and assign triangles.
            for (int i = 0; i < _nrOfSections; ++i)
            {
                // Wedge i covers angles i·step to (i+1)·step. With 60 sections the step is 6°, so
                // wedge 1 spans 6° to 12°.
                float angle = sectionAngleInRadians * i;
                float angleUpper = sectionAngleInRadians * (i + 1);

                float innerPosX = Mathf.Cos(angle) * (_radius - _thickness);
                float innerPosY = Mathf.Sin(angle) * (_radius - _thickness);

                float outerPosX = Mathf.Cos(angle) * _radius;
                float outerPosY = Mathf.Sin(angle) * _radius;

                float upperOuterPosX = Mathf.Cos(angleUpper) * _radius;
                float upperOuterPosY = Mathf.Sin(angleUpper) * _radius;

                float upperInnerPosX = Mathf.Cos(angleUpper) * (_radius - _thickness);
                float upperInnerPosY = Mathf.Sin(angleUpper) * (_radius - _thickness);

                //Triangle 1
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vertexIndex], new Vector2(innerPosX, innerPosY), _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vertexIndex + 1], new Vector2(outerPosX, outerPosY), _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vertexIndex + 2], new Vector2(upperOuterPosX, upperOuterPosY), _meshZ);
                // The element's full UV rectangle is stretched over every wedge's quad. The
                // bottom-left UV goes to the inner corner and the top-left UV to the outer corner.
                uvs[vertexIndex] = _element.uvBottomLeft;
                uvs[vertexIndex + 1] = _element.uvTopLeft;
                uvs[vertexIndex + 2] = _element.uvTopRight;

                //Color
                colors[vertexIndex] = _alphaColor;
                colors[vertexIndex + 1] = _alphaColor;
                colors[vertexIndex + 2] = _alphaColor;

                //Triangle 2
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vertexIndex + 3], new Vector2(innerPosX, innerPosY), _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vertexIndex + 4], new Vector2(upperOuterPosX, upperOuterPosY), _meshZ);
                _concatenatedMatrix.ApplyVector3FromLocalVector2(ref vertices[vertexIndex + 5], new Vector2(upperInnerPosX, upperInnerPosY), _meshZ);
                uvs[vertexIndex + 3] = _element.uvBottomLeft;
                uvs[vertexIndex + 4] = _element.uvTopRight;
                uvs[vertexIndex + 5] = _element.uvBottomRight;

                //Color
                colors[vertexIndex + 3] = _alphaColor;
                colors[vertexIndex + 4] = _alphaColor;
                colors[vertexIndex + 5] = _alphaColor;

                // Moves past the six vertices this wedge wrote.
                vertexIndex += 3 * 2;
            }

            // Tells the render layer that its vertex data has changed.
            _renderLayer.HandleVertsChange();
        }
    }

    public virtual float radius
    {
        get { return _radius; }
        set
        {
            // The mesh is only flagged dirty when the value really changes, so setting the same
            // radius every frame causes no rebuild.
            if (_radius != value)
            {
                _radius = value;
                _isMeshDirty = true;
            }
        }
    }

    public virtual Color color
    {
        get { return _color; }
        set
        {
            if (_color != value)
            {
                _color = value;
                // Raises the alpha flag rather than the mesh flag. Redraw then recomputes
                // _alphaColor and rebuilds the mesh.
                _isAlphaDirty = true;
            }
        }
    }

}
