// Stand-in for the published Futile extension GSpineSprite (Spine animations): only its name is used.
public class GSpineSprite : FContainer
{
}
