/// <summary>
/// Named states and kinds for the game's objects, screens, powerups, decorations, banners, dialog
/// animations and layout. Apart from OnCube, each member takes its value from its position,
/// counting from 0, so the first member is what a new field of that type holds.
/// </summary>
public enum GameStates
{
	Playing,
	Game_Over
}

// Ball sets Idle while it rests on a cube and Game asks for OnCube: one state under two names.
public enum BallStates
{
	Idle,
	/// <summary>
	/// Idle and OnCube are both 0, so Jumping is 1 and Game_Over 2; Enum.GetValues lists the shared
	/// value twice, and ToString may give either name.
	/// </summary>
	OnCube = Idle,
	Jumping,
	Game_Over
}

public enum PowerupTypes
{
	Path,
	Score,
	Deadends,
	Fill
}

public enum DecorationTypes
{
	Tree_Summer,
	Tree_Autum,
	Tree_Fall,
	Tree_Winter,
	Pillar,
	Chip1,
	Chip2,
	Chip3,
	Chip4
}

public enum CubeStates
{
	Idle
}

public enum BumpTypes
{
	Normal,
	Super
}

public enum BannerTypes
{
	/// <summary>
	/// None, as 0, is what an unset BannerTypes field holds.
	/// </summary>
	None,
	Logo,
	Menu,
	Score,
	Record,
	TapToStart,
	Rate,
	Share,
	Facebook,
	FreeGift,
	TimeToFreeGift,
	ToGo,
	Unlock,
	WatchVideo,
	Reward,
	Balls,
	JumpCar,
	Error
}

public enum BannerStates
{
	Closed,
	Opening,
	Open,
	Closing,
	DelayForOpen,
	DelayForClose
}

public enum BlinkTypes
{
	OnOff,
	Bounce,
	ColorShift
}

public enum MenuStates
{
	Closed,
	Opening,
	Open,
	Closing
}

public enum MedalStates
{
	Idle,
	Delay,
	Dropping,
	Shake,
	Done
}

public enum DialogStates
{
	Idle,
	Opening,
	Closing
}

public enum DialogAnimations
{
	None,
	Instant,
	GrowShrink,
	GrowShrinkAlpha,
	SlideUp,
	SlideDown,
	SlideLeft,
	SlideRight
}

public enum DialogGiftModes
{
	FreeGift,
	UnlockedBall
}

public enum DialogGiftStates
{
	Waiting,
	Ready,
	Shake,
	Pop_Lid,
	Raise_Gift,
	Align,
	Drop_Box
}

public enum FloaterStates
{
	Appearing,
	Floating,
	Disappearing,
	Done
}

public enum StarStates
{
	Idle,
	Waking,
	Dimming
}

public enum ScreenshotStates
{
	Idle,
	Waiting,
	Ready,
	Error
}

public enum TrailStates
{
	TrailState_Normal,
	TrailState_Removing,
	TrailState_Obsolete
}

public enum FreeGiftStates
{
	Waiting,
	Enabled,
	ReadyForOpening
}

public enum PageTypes
{
	LoadingPage,
	GamePage
}

public enum BallColorModes
{
	Gradient,
	Pick,
	Sequence
}

public enum BallColorMode
{
	Normal,
	Locked
}

public enum QualityLevel
{
	Low,
	High
}

public enum FSpacerType
{
	Horizontal,
	Vertical
}
