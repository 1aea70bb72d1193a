/*
 * Builds a vertical panel with tutorial text, a swipe picture and a second text block on a dark
 * background. The panel is positioned from the yTutorial value at construction. While on stage it
 * listens for updates, but its Update does nothing.
 */
using UnityEngine;

public class Tutorial : FSpacer
{
	private FPseudoHtmlText _tutorialText;
	private bool _tutorialToggle;
	private bool _tutorialActive;
	
	private float _tutorialDelay;
	
	public Tutorial(float yTutorial) : base(FSpacerType.Vertical, false)
	{
		marginTop = Defines.GUI_SPACING;
		marginBottom = Defines.GUI_SPACING;
		marginLeft = Defines.GUI_SPACING;
		marginRight = Defines.GUI_SPACING;
		
		spacing = Defines.GUI_SPACING;
		
		//Add background
		FSliceSprite background = new FSliceSprite("Shadow", 100, 100, 10, 10, 10, 10);
		// The background is a static child, so it stays out of the layout; it is sized to the
		// whole panel after UpdatePositions.
		AddStaticChild(background);
		
		//Add text container
		FSpacer textContainer = new FSpacer(FSpacerType.Horizontal, false);
		// Automatic resizing is off, so each text container is sized to its text by hand.
		textContainer.autoUpdate = false;
		AddChild(textContainer);
		
		FTextParams textParams = new FTextParams();
		FPseudoHtmlText text = new FPseudoHtmlText("Font", 
		                                           TextManager.GetInstance().GetText("TUTORIAL"), 
		                                           textParams, Futile.screen.width*0.7f, PseudoHtmlTextAlign.center, 0,this);
		textContainer.AddChild(text);
		textContainer.width = text.width;
		textContainer.height = text.height;
		
		//Add swipe pic
		FSprite pic = new FSprite("Tutorial");
		AddChild(pic);
		
		//Add text container
		FSpacer textContainer2 = new FSpacer(FSpacerType.Horizontal, false);
		textContainer2.autoUpdate = false;
		AddChild(textContainer2);
		
		FPseudoHtmlText text2 = new FPseudoHtmlText("Font", 
		                                           TextManager.GetInstance().GetText("TUTORIAL2"), 
		                                           textParams, Futile.screen.width*0.7f, PseudoHtmlTextAlign.center, 0,this);
		textContainer2.AddChild(text2);
		textContainer2.width = text2.width;
		textContainer2.height = text2.height;
		
		UpdatePositions();
		
		background.color = Color.black;
		background.alpha = 0.75f;
		background.width = this.width;
		background.height = this.height;
		
		// The panel is centred at half of yTutorial unless its bottom would fall below yTutorial.
		// For example, yTutorial -200 and height 100 give a shift of -100 with the bottom at -150,
		// so y is -100. With yTutorial 200 the bottom sits at 50, below 200, so y becomes 250.
		float shift = yTutorial*0.5f;
		
		if(shift - this.height*0.5f < yTutorial)
			this.y = yTutorial + this.height*0.5f;
		else
			this.y = shift;
	}
	
	override public void HandleAddedToStage()
	{
		// The update listener is added when the panel goes on stage and removed when it leaves, so
		// it is never registered while off stage.
		ListenForUpdate(Update);
		base.HandleAddedToStage();
	}
	
	override public void HandleRemovedFromStage()
	{
		RemoveListenForUpdate();
		base.HandleRemovedFromStage();
	}
	
	private void Update()
	{
	}
}
