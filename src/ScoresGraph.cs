/*
 * Draws a bar chart of the recent scores kept in Stats and shows a popup with the exact score
 * under the player's finger. The constructor draws everything once: alternating bands scaled to
 * the largest score, one bar per positive score with an optional rank medal, two axis lines, a top
 * label and a hidden popup. Touch callbacks only record the finger position, and Update,
 * registered only while on stage, fades the popup and refreshes its text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScoresGraph : FSpacer, FCapturedTouchableInterface, FSingleTouchableInterface {

	static float lineWidth = 2;

	float _barWidth = 0;
	List<FSprite> _bars = new List<FSprite>();

	bool _touched = false;
	Vector2 _touchPos;
	int _currentScore = -1;
	
	FSpacer _scorePopup;
	FLabelShadow _scoreLabel;
	FSliceSprite _scoreBackground;


	public ScoresGraph(float graphWidth, float graphHeight) : base(FSpacerType.Horizontal, false) {

		this.autoUpdate = false;

		this.width = graphWidth;
		this.height = graphHeight;

		// Determine max score and recent scores
		float maxScore = 0;
		float averageScore = 0;
		int scoreCount = 0;

		int recentScores = Stats.instance.recentScoreIdx;

		// Determine maximum score in the array
		for(int i = 0; i < Stats.instance.recentScores.Length; i++) {

			if(Stats.instance.recentScores[i] > maxScore)
				maxScore = Stats.instance.recentScores[i];

			if(Stats.instance.recentScores[i] >= 0) {
				averageScore += Stats.instance.recentScores[i];
				scoreCount++;
			}

		}

		// Get average of all recent scores
		averageScore /= scoreCount;

		// With no scores yet, one bar slot is assumed and the scale falls back to a single
		// 100-point band, since steps below becomes ceil(10 / 100) = 1 and the scale becomes
		// Max(10, 100) = 100.
		if(recentScores == 0) {
			recentScores = 1;
			maxScore = 10;
			averageScore = 10;
		}

		// Determine bar width
		_barWidth = Mathf.Floor(width / recentScores);
		// Bar width is floored to whole units and the graph shrinks to match, e.g. width 300 with
		// 7 scores gives bars of 42 and a width of 294.
		width = _barWidth * recentScores; // Change width to fit all recent scores

		// Determine onscreen position of upper left and lower right corner of the graph
		var minWidth	= -width * 0.5f;
		var minHeight	= -height * 0.5f;

		// Determine amount of steps to generate
		var steps		= (int) Mathf.Ceil(maxScore / 100);
		// Bands are 100 points each, capped at 25: a top score of 1,234 gives 13 bands and a scale
		// of 1,300, while 3,000 gives 25 bands and the scale stays 3,000.
		steps			= Mathf.Min(25, steps);

		// Re-adjust maxScore to actual graph
		maxScore		= Mathf.Max(maxScore, 100 * steps);

		// Determine height of each step
		var stepHeight	= height / steps;

		// Draw steps
		for(int i = 0; i < steps; i++) {

			FSprite stepLine		= new FSprite("Blank");
			stepLine.width			= width;
			stepLine.height			= stepHeight;
			stepLine.x				= 0;
			stepLine.y				= minHeight + (i * stepHeight) + (stepHeight * 0.5f);
			stepLine.color			= Color.black;
			stepLine.alpha			= i % 2 == 0 ? 0.1f : 0.15f;
			AddChild(stepLine);
		}

		// Draw score lines
		if(Stats.instance.recentScoreIdx > 0) {

			for(int i = 0; i < Stats.instance.recentScoreIdx; i++) {

				var score = Stats.instance.recentScores[i];

				// Zero and negative entries leave their slot empty instead of shifting later bars
				// left.
				if(score <= 0)
					continue;

				var heightRatio = score / maxScore;

				FSprite scoreLine		= new FSprite("Blank");
				scoreLine.color			= Defines.COLOR_STATS_DARK;
				// The bar is 2 narrower than its slot and shifted right by 1, leaving one unit on
				// each side; its height loses 4 but never drops below 1, and it rests 2 above the
				// bottom.
				scoreLine.width			= _barWidth - 2;
				scoreLine.height		= (int) (this.height * heightRatio - 4);
				scoreLine.height		= Math.Max(1, scoreLine.height);
				scoreLine.x				= minWidth + (i * _barWidth) + (_barWidth * 0.5f) + 1;
				scoreLine.y				= (minHeight + (scoreLine.height * 0.5f)) + 2;
				AddChild(scoreLine);
				_bars.Add(scoreLine);

				// Get medal
				var medal_idx = Stats.instance.DetermineRankFromScore(score);

				if(medal_idx >= 0) {

					var medal = new Medal(medal_idx, Rank_States.Cleared);
					medal.scale = 0.4f;

					medal.x = scoreLine.x;
					medal.y = scoreLine.y + (scoreLine.height * 0.5f) - (medal.height * medal.scale * 0.5f) - Defines.GUI_SPACING;

					// If the bar is too short to hold the medal inside its top, the medal is
					// placed from the bar's base upward instead.
					if(medal.y - (medal.height * medal.scale * 0.5f) < scoreLine.y - (scoreLine.height * 0.5f))
						medal.y = scoreLine.y - (scoreLine.height * 0.5f) + (medal.height * medal.scale * 0.5f) + Defines.GUI_SPACING;

					AddChild(medal);
				}
			}
		}

		// Draw axis' lines
		FSprite axis1		= new FSprite("Blank");
		axis1.color			= Defines.COLOR_STATS_LIGHT;
		axis1.width			= width + (lineWidth);
		axis1.height		= (lineWidth);
		axis1.x				= -(lineWidth * 0.5f);
		axis1.y				= -height * 0.5f;
		AddChild(axis1);

		FSprite axis2		= new FSprite("Blank");
		axis2.color			= Defines.COLOR_STATS_LIGHT;
		axis2.width			= lineWidth;
		axis2.height		= height;
		axis2.x				= -width * 0.5f;
		AddChild(axis2);
		
		// Draw step text
		var maxScoreLabel	= new FLabel("Font", string.Empty + maxScore.ToString("#,##0"));
		maxScoreLabel.alpha	= 0.5f;
		maxScoreLabel.color	= Defines.TEXT_COLOR;
		maxScoreLabel.anchorX = 0;
		maxScoreLabel.anchorY = 1;
		maxScoreLabel.x		= minWidth + Defines.GUI_SPACING;
		maxScoreLabel.y		= height * 0.5f;
		AddChild(maxScoreLabel);

		// Create score popup
		_scorePopup					= new FSpacer(FSpacerType.Horizontal, false);

		_scoreLabel					= new FLabelShadow("Font", "1000");
		_scoreLabel.color			= Color.white;
		_scorePopup.AddChild(_scoreLabel);

		_scoreBackground			= new FSliceSprite("Shadow", _scoreLabel.textRect.width, _scoreLabel.textRect.height, 10, 10, 10, 10);
		_scoreBackground.color		= Color.black;
		_scoreBackground.alpha		= 0.3f;
		_scorePopup.AddStaticChild(_scoreBackground);

		// The background starts sized to placeholder text and is resized in UpdateScorePopup;
		// moving it to the back keeps it behind the label.
		_scoreBackground.MoveToBack();

		AddChild(_scorePopup);
	}

	public override void  HandleAddedToStage() {

		this.EnableSingleTouch();
		this.ListenForUpdate(Update);
		
		base.HandleAddedToStage();
	}

	public override void  HandleRemovedFromStage() {

		this.DisableSingleTouch();
		this.RemoveListenForUpdate();

		base.HandleRemovedFromStage();
	}

	void UpdateScorePopup(int idx) {

		// Touches past the last recorded score are ignored, so the popup keeps its previous text
		// there.
		if(idx < 0 || idx >= Stats.instance.recentScoreIdx)
			return;

		_scoreLabel.text = Stats.instance.recentScores[idx].ToString("#,##0");
		_scoreLabel.y = -2;

		// Readjust background  width
		_scoreBackground.width = _scoreLabel.textRect.width + (Defines.GUI_SPACING * 4);
		_scoreBackground.height = _scoreLabel.textRect.height + (Defines.GUI_SPACING * 2);
	}

	public void Update() {

		// Determine score popup
		if(_touched && _bars.Count > 0) {

			if(_touchPos.x > this.bounds.xMin && _touchPos.x < this.bounds.xMax &&
			   _touchPos.y > this.bounds.yMin && _touchPos.y < this.bounds.yMax) {

				_scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 1, 10 * QubesMain.time);
				// The stored touch position has its origin at the lower-left corner, so half the
				// size is subtracted to return to centered coordinates; the popup sits 50 above
				// the finger.
				_scorePopup.x = _touchPos.x - (width * 0.5f);
				_scorePopup.y = _touchPos.y - (height * 0.5f) + 50;

				// Slot index from the horizontal position, e.g. x 100 with bars of 42 gives slot
				// 2.
				var idx = (int) (_touchPos.x / _barWidth);

				if(idx != _currentScore)
					UpdateScorePopup(idx);
			}
			else {
				_scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 0, 10 * QubesMain.time);
			}
		}
		else {
			_scorePopup.alpha = NMMath.Merge(_scorePopup.alpha, 0, 10 * QubesMain.time);
		}

	}

	public bool HandleSingleTouchBegan (FTouch touch) {

		_touchPos = this.GlobalToLocal(touch.position);
		// Adding half the bounds moves the origin to the lower-left corner, so the slot division
		// in Update starts at zero.
		_touchPos.x += bounds.width * 0.5f;
		_touchPos.y += bounds.height * 0.5f;

		_touched = true;

		return true;
	}

	public void HandleSingleTouchMoved (FTouch touch) {

		_touchPos = this.GlobalToLocal(touch.position);
		_touchPos.x += bounds.width * 0.5f;
		_touchPos.y += bounds.height * 0.5f;
	}

	public void HandleSingleTouchEnded (FTouch touch) {

		_touched = false;
	
	}

	public void HandleSingleTouchCanceled (FTouch touch) {

		this.HandleSingleTouchEnded(touch);
	
	}
}
