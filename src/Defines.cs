/*
 * Central table of game-wide settings that other classes read by name: numeric constants for
 * identifiers, versions, audio levels, coin rewards and section size, plus colors, spacing and
 * dialog sizes. The numbers at the top are compile-time constants, while the colors and layout
 * values are public static fields set when the class is first used, so code elsewhere can still
 * assign them at runtime.
 */
using UnityEngine;

public class Defines {

	public const float GAME_ID = 15;
	public const int VERSION = 27;
	public const int DELETE_BEFORE_VERSION = 13;

	public const float SOUND_VOLUME = 1;
	public const float MUSIC_VOLUME = 1;

	public const int COINS_PER_BALL = 250;
	public const int COINS_PER_VIDEO= 50;

	public const int SECTION_SIZE	= 100;

	/// <summary>
	/// Color is a struct and cannot be const, so each color is built by a hex helper in a static
	/// initializer; every powerup entry here holds the same value as its plain counterpart.
	/// </summary>
	public static Color COLOR_CUBES_LIGHT			= NMMath.GetColorFromHex(0xf1f1f1);
	public static Color COLOR_CUBES_DARK			= NMMath.GetColorFromHex(0x7F7F7F);
	public static Color COLOR_PATH					= NMMath.GetColorFromHex(0x62dc2d);
	public static Color COLOR_PATH_POWERUP			= NMMath.GetColorFromHex(0x62dc2d);
	public static Color COLOR_SCORE					= NMMath.GetColorFromHex(0xead023);
	public static Color COLOR_SCORE_POWERUP			= NMMath.GetColorFromHex(0xead023);
	public static Color COLOR_DEADEND				= NMMath.GetColorFromHex(0xe4374d);
	public static Color COLOR_DEADEND_POWERUP		= NMMath.GetColorFromHex(0xe4374d);
	public static Color COLOR_FILL					= NMMath.GetColorFromHex(0xe437d2);
	public static Color COLOR_FILL_POWERUP			= NMMath.GetColorFromHex(0xe437d2);

	public static float GUI_SPACING					= 5;
	public static float SHADOW_OFFSET				= 5;
	public static float SHADOW_ALPHA				= 0.3f;

	public static int DIALOG_DEFAULT_WIDTH			= 160;
	public static Color DIALOG_DARKEN_COLOR			= NMMath.GetColorFromHex(0x1a0303);

	public static Color TEXT_HIGHSCORE_COLOR		= NMMath.GetColorFromHex(0xffffff);
	public static Color TEXT_HIGHSCORE_HIGHLIGHT_COLOR	= NMMath.GetColorFromHex(0x9f1641);
	public static Color TEXT_COLOR					= NMMath.GetColorFromHex(0xffffff);
	public static Color BUTTON_TEXT_COLOR			= NMMath.GetColorFromHex(0xffffff);
	public static Color HEADER_TEXT_COLOR			= NMMath.GetColorFromHex(0xffffff);
	public static Color MESSAGE_HEADER_TEXT_COLOR	= NMMath.GetColorFromHex(0x21b8ff);
	public static Color CREDIT_TEXT_COLOR			= NMMath.GetColorFromHex(0x3a474a);
	public static Color URL_TEXT_COLOR				= NMMath.GetColorFromHex(0xd1c7ff);
	
	public static Color COLOR_STATS_DARK			= NMMath.GetColorFromHex(0xd1c7ff);
	public static Color COLOR_STATS_LIGHT			= NMMath.GetColorFromHex(0xd1c7ff);


	/// <summary>
	/// Eleven entries with plain white first, so any index used on this array must stay within that
	/// length.
	/// </summary>
	public static Color[] BACKGROUND_COLORS = new Color[] {
		Color.white,
		RXColor.GetColorFromHex(0xfde4e4),
		RXColor.GetColorFromHex(0xfde4ef),
		RXColor.GetColorFromHex(0xfde4f9),
		RXColor.GetColorFromHex(0xf4e4fd),
		RXColor.GetColorFromHex(0xe5e4fd),
		RXColor.GetColorFromHex(0xe4fdfd),
		RXColor.GetColorFromHex(0xe4fdeb),
		RXColor.GetColorFromHex(0xe8fde4),
		RXColor.GetColorFromHex(0xfcfde4),
		RXColor.GetColorFromHex(0xfdf4e4)
	};

}
