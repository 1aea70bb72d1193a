/*
 * Loads a saved image from the app's persistent data folder and shows it cropped, framed and
 * shadowed. Reset names the file and starts waiting; the owner's Update polls for the file, and
 * once it decodes, fires ScreenshotReady and switches to a sine-based rocking motion.
 */
using System.IO;
using UnityEngine;

public class Screenshot : FContainer {

   	public delegate void ScreenshotHandler();
	public event ScreenshotHandler ScreenshotReady;

	FSprite _shadow;
	FSliceSprite _border;

	FWipeSprite _screenshot;
	Texture2D _texture;
	string _imageName;
	ScreenshotStates _state;

	float _progress = 0;

	public Screenshot() {

		_texture = new Texture2D(0, 0);

		_shadow = new FSprite("Blank2");
		_shadow.color = Color.black;
		_shadow.alpha = 0.35f;

		_border = new FSliceSprite("Blank2", 10, 10, 10, 10, 10, 10);

		_screenshot = new FWipeSprite("Blank");

		// Screenshot element is assigned later on

		AddChild(_shadow);
		AddChild(_border);
		AddChild(_screenshot);

		_state = ScreenshotStates.Idle;
	}

	public void Reset(string imageName) {

		_imageName = imageName;
		_state = ScreenshotStates.Waiting;
		_progress = 0;
	}

	/// <summary>
	/// A missing file returns false and leaves the state Waiting so Update retries; a file that
	/// fails to decode sets Error, which no case in Update acts on.
	/// </summary>
	bool LoadImage() {

		var path = Path.Combine(Application.persistentDataPath, _imageName);

		if(File.Exists(path)) {

			var bytes = File.ReadAllBytes(path);	
			
			if(_texture.LoadImage(bytes)) {
				Futile.atlasManager.LoadAtlasFromTexture(_imageName, _texture);
				_screenshot.SetElementByName(_imageName);

				// wipeTopAmount equals width / height, so the visible height equals the width: a
				// 640 by 1136 image shows 640 by 640, and wipe, 496, is the hidden part used to
				// re-center.
				var gameRatio = _screenshot.width / _screenshot.height;
				var wipe = _screenshot.height - (gameRatio * _screenshot.height);
				_screenshot.wipeTopAmount = gameRatio;

				_border.width = _screenshot.width * 1.15f;
				
				var borderOffset = _border.width - _screenshot.width;

				_border.height = (_screenshot.height * gameRatio * 1.15f) + borderOffset;

				_screenshot.y = -wipe * 0.5f + 2 + (borderOffset * 0.5f);

				_shadow.x = _screenshot.width * 0.1f;
				_shadow.y = -_screenshot.width * 0.1f;
				_shadow.width = _border.width;
				_shadow.height = _border.height;
				
				return true;
			}
			else
				_state = ScreenshotStates.Error;
		}

		return false;
	}

	public void Update(float time) {

		switch(_state) {

			case ScreenshotStates.Idle:
				break;

			case ScreenshotStates.Waiting:
			
				_progress -= time;

				// Progress starts at 0, so the first attempt happens on the first update; later
				// failures retry every 0.25 seconds.
				if(_progress <= 0) {

					if(this.LoadImage()) {
						
						if(ScreenshotReady != null)
							ScreenshotReady();

						_state = ScreenshotStates.Ready;
					}
					else
						_progress = 0.25f;
				}

				break;

			case ScreenshotStates.Ready:

				_progress += time;

				this.rotation = Mathf.Sin(_progress * 2) * 5;
				break;
		}
	}

	public float width {
		get {return _screenshot.width * this.scale;}
	}

	public float height {
		get {return _screenshot.height * _screenshot.wipeTopAmount * this.scale;}
	}

}
