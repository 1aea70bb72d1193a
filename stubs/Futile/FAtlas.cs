// Stand-in for the Futile 2D framework's FAtlas: an atlas that src only passes around; its elements are kept by FAtlasManager.
public class FAtlas
{
}
