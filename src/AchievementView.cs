/*
 * Builds one row of the achievements list: a badge image on the left and wrapped description text
 * to its right, laid out horizontally over a translucent shadow panel as wide as the requested
 * width. If no atlas element matches the achievement id, the badge falls back to a bronze medal
 * image. Hidden entries get empty text and a darkened badge with a question mark. Unfinished
 * entries get a darkened badge overlaid with a partial radial wipe of the same image and a floored
 * percentage label.
 */
using UnityEngine;

public class AchievementView : FSpacer
{
	private FSprite _badge;
	private FRadialWipeSprite _progress;
	private FLabel _progressLabel;
	private FLabelWrap _text;

	public AchievementView(LocalAchievement achievement, float maxWidth, bool hidden)
		: base(FSpacerType.Horizontal, false)
	{
		this.marginTop = 2 * Defines.GUI_SPACING;
		this.marginBottom = 2 * Defines.GUI_SPACING;
		this.marginLeft = 2 * Defines.GUI_SPACING;
		this.marginRight = 2 * Defines.GUI_SPACING;
		this.spacing = Defines.GUI_SPACING;

		this.autoUpdate = false;

		string atlasName = "Achievement_" + achievement.achievementId;
		if (Futile.atlasManager.DoesContainElementWithName(atlasName) == false)
		{
			Debug.Log("WARNING: Unknown achievement image: " + atlasName);
			atlasName = "Medal_Bronze";
		}
		_badge = new FSprite(atlasName);
		this.AddChild(_badge);

		FTextParams textParams = new FTextParams();
		string achievementText = LocalAchievements.instance.GetAchievementText(achievement.achievementId);
		if (hidden)
		{
			achievementText = string.Empty;
		}
		// The wrap width leaves room for the badge plus three spacings: one before the badge, one
		// between badge and text, and one after the text.
		_text = new FLabelWrap("Font", achievementText, maxWidth - _badge.width - Defines.GUI_SPACING * 3, textParams);
		_text.color = Defines.TEXT_COLOR;
		if (achievement.percentageReported < 100)
		{
			_text.alpha = 0.7f;
		}
		_text.anchorX = 0;
		this.AddChild(_text);

		// Layout runs once to size the row from its two children. Width is then forced to
		// maxWidth, and the shadow below takes the height that layout produced.
		this.UpdatePositions();

		this.width = maxWidth;

		_badge.x = -this.width * 0.5f + _badge.width * 0.5f + Defines.GUI_SPACING;
		_text.x = _badge.x + _badge.width * 0.5f + Defines.GUI_SPACING;

		FSliceSprite shadow = new FSliceSprite("Shadow", maxWidth, this.height, 10, 10, 10, 10);
		shadow.color = Color.black;
		shadow.alpha = 0.25f;
		this.AddStaticChild(shadow);
		shadow.MoveToBack();

		if (_badge.height > _text.textRect.height)
		{
			// Shifts the text by half the height difference minus one spacing. For example, a
			// badge of height 80, text of height 40 and spacing 10 give an offset of 10.
			_text.y = (_badge.height - _text.textRect.height) / 2f - Defines.GUI_SPACING;
		}

		// Hidden achievement
		if (hidden)
		{
			_badge.color = Color.black;
			_badge.alpha = 0.25f;
			FLabel questionMark = new FLabel("Font", "?");
			questionMark.scale = 0.7f;
			questionMark.x = _badge.x;
			questionMark.y = _badge.y;
			this.AddStaticChild(questionMark);
		}
		// Not complete achievement
		else if (achievement.percentageReported < 100)
		{
			_badge.color = Color.black;
			_badge.alpha = 0.25f;
			float percentage = achievement.percentageReported / 100f;
			_progress = new FRadialWipeSprite(atlasName, true, 0.0f, percentage);
			_progress.alpha = 0.6f;
			_progress.x = _badge.x;
			_progress.y = _badge.y;
			this.AddStaticChild(_progress);

			// The reported value is floored before formatting, so 42.7 is shown as "42%".
			FLabel percentageLabel = new FLabel("Font", string.Format("{0}%", Mathf.Floor(achievement.percentageReported).ToString("N0")));
			percentageLabel.x = _badge.x;
			percentageLabel.y = _badge.y;
			this.AddStaticChild(percentageLabel);
		}
	}
}
