/*
 * Shows queued messages one at a time in a bar that slides in from the top of the screen, holds,
 * then slides back out. The single instance is created on first access. AddMessageToQueue takes a
 * recycled Message from a pool, and Update, called each frame, either advances the current message
 * through appear, show and disappear, or, when none is active, dequeues the next one and lays out
 * its badge, header and text. A finished message goes back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageBar : FContainer {
	private static MessageBar _instance;

	private FSliceSprite _background;
	private FSpacer _spacerMain;
	private FSprite _badge;
	private FSpacer _spacerText;
	private FLabelShadow _labelHeader;
	private FLabelWrap _labelText;
	
	private Message _message;
	/// <summary>
	/// Starts empty and creates Message objects on demand; finished messages are returned here for
	/// reuse.
	/// </summary>
	private ObjectPool<Message> _messagePool = new ObjectPool<Message>(() => new Message(), 0);
	private List<Message> _messageQueue = new List<Message>();
	
	public Color headerColor = Color.yellow;
	public Color textColor = Color.white;

	private float _startY;
	private float _endY;

	#region Life Cycle

	private MessageBar()
	{
		_spacerMain = new FSpacer(FSpacerType.Horizontal);
		_spacerMain.autoUpdate = false;
		_spacerMain.marginBottom = Defines.GUI_SPACING;
		_spacerMain.marginTop = Defines.GUI_SPACING;

		// Create the background.
		_background = new FSliceSprite("Blank",
				Futile.screen.width,
				100,
				0,
				30,
				0,
				30);
		_background.color = new Color(0, 0, 0);
		_background.alpha = 0.5f;
		_spacerMain.AddStaticChild(_background);
		
		_badge = new FSprite("Blank");
		
		_spacerMain.AddChild(_badge);
		
		_spacerText = new FSpacer(FSpacerType.Vertical);
		_spacerText.autoUpdate = false;
		_spacerText.spacing = Defines.GUI_SPACING;
		_spacerMain.AddChild(_spacerText);

		_labelHeader = new FLabelShadow("Font", "Temp");
		_labelHeader.color = Defines.MESSAGE_HEADER_TEXT_COLOR;
		_labelHeader.anchorX = 0;
		_spacerText.AddChild(_labelHeader);

		FTextParams fontParams = new FTextParams();
		fontParams.lineHeightOffset = 0.0f;
		_labelText = new FLabelWrap("Font", "Temp", Futile.screen.width, fontParams);
		_labelText.anchorX = 0;
		_spacerText.AddChild(_labelText);
	}

	/// <summary>
	/// Clearing the static instance makes the next access to instance build a fresh bar.
	/// </summary>
	public void Destroy()
	{
		RemoveFromContainer();

		_instance = null;
	}
	#endregion
	
	public bool IsMessageOpen()
	{
		// A message that is disappearing counts as closed.
		return _message != null && (_message.state == MessageStates.Appearing || _message.state == MessageStates.Showing);
	}
	
	public int GetQueueLength()
	{
		return _messageQueue.Count;
	}
	
	/// <summary>
	/// Every field is reset because pooled messages keep the values from their last use. The time
	/// argument is how long the message holds fully shown, counted in Update's time units.
	/// </summary>
	public void AddMessageToQueue(string header, string text, string badgeElement, float badgeScale, float time = 3)
	{			
		Message message = _messagePool.GetObject();
		message.header = header;
		message.text = text;
		message.badgeElement = badgeElement;
		message.badgeScale = badgeScale;
		message.challengeId = null;
		message.time = time;
		message.state = MessageStates.Appearing;
		message.progress = 0;

		_messageQueue.Add(message);
	}
	
	public void Update(float time)
	{
		if (_message != null)
		{
			switch (_message.state)
			{
			case MessageStates.Appearing:
				// Progress rises by 5 per unit of time, so the slide in, and the slide out below,
				// each take 0.2 units.
				_message.progress += time * 5f;
				y = Mathf.Lerp(_startY, _endY, NMMath.EaseOutSine(_message.progress));
				if (_message.progress >= 1)
				{
					_message.state = MessageStates.Showing;
					_message.progress = 0;
				}
				break;
			
			case MessageStates.Showing:
				_message.time -= time;
				y = _endY;
				if (_message.time <= 0)
				{
					_message.state = MessageStates.Disappearing;
					_message.progress = 0;
				}
				break;

			case MessageStates.Disappearing:
				_message.progress += time * 5f;
				y = Mathf.Lerp(_endY, _startY, NMMath.EaseInSine(_message.progress));
				if (_message.progress >= 1)
				{
					// Detaching the layout and clearing _message lets the next Update call start
					// the next queued message.
					_spacerMain.RemoveFromContainer();
					_messagePool.PutObject(_message);
					_message = null;
				}
				break;
			}
		}
		else if (_messageQueue.Count > 0)
		{
			// A new message is taken only when none is active, which keeps the display to one
			// message at a time.
			_message = _messageQueue[0];
			_messageQueue.Remove(_message);

			AddChild(_spacerMain);

			_badge.SetElementByName(_message.badgeElement);
			_badge.scale = _message.badgeScale;

			float badgeWidth = _badge.width;
			// Text width is the screen width less the badge, three spacings and 5. With a 320
			// screen, a 40 badge and spacing 10, that gives 245.
			float labelWidth = Futile.screen.width - badgeWidth - Defines.GUI_SPACING * 3 - 5;
			_labelText.maxLineWidth = labelWidth;
			_labelText.text = _message.text;

			_labelHeader.text = _message.header;
			_labelHeader.scale = 1.0f;

			_spacerText.UpdatePositions();

			_spacerText.width = labelWidth;
			_labelText.x = -_spacerText.width / 2 + 5;
			_labelHeader.x = -_spacerText.width / 2 + 5;
			_labelText.y = _labelText.y;
			_labelHeader.y = _labelHeader.y;
			_spacerMain.UpdatePositions();

			_spacerText.x = _badge.x + _badge.width / 2 + _spacerText.width / 2 + Defines.GUI_SPACING;

			// In order to be sure to not overlap badge, we will restrict scale of text to go no more than spacing from the badge.
			if (_labelHeader.textRect.width > (labelWidth - Defines.GUI_SPACING)) {
				_labelHeader.scale = (labelWidth - Defines.GUI_SPACING) / _labelHeader.textRect.width;
			}

			_background.width = Futile.screen.width;
			_background.height = _spacerMain.height;

			
			// Starts at the top edge and ends lower by half the background height, which puts the
			// bar's top at the screen edge if the bar is centred on its origin.
			_startY = Futile.screen.halfHeight;
			_endY = Futile.screen.halfHeight - _background.height / 2;
			y = _startY;
		}
	}
	
	#region Properties
	public static MessageBar instance
	{
		get
		{
			if (_instance == null)
				_instance = new MessageBar();
			
			return _instance;
		}
	}
	#endregion
	
	#region Nested Classes
	private enum MessageStates
	{
		Appearing,
		Showing,
		Disappearing
	}
	
	private class Message
	{
		public string header;
		public string text;
		public string badgeElement;
		public float badgeScale;
		public string challengeId;
		public float time;
		public MessageStates state;
		public float progress;
	}
	#endregion
}
