// Stand-in for the GoKit tween library's Tween: float properties or fields of one target, eased from their values at the start (after the delay) to their end values.
using System;
using System.Collections.Generic;
using System.Reflection;

public class Tween
{
	private class PropertyTween
	{
		internal TweenConfig.FloatProperty config;
		internal PropertyInfo property;
		internal FieldInfo field;
		internal float startValue;
		internal float endValue;
	}

	private object _target;
	private float _duration;
	private TweenConfig _config;
	private List<PropertyTween> _properties = new List<PropertyTween>();
	private float _elapsed = 0;
	private bool _isStarted = false;
	private bool _isComplete = false;

	internal Tween(object target, float duration, TweenConfig config)
	{
		_target = target;
		_duration = duration;
		_config = config;
		foreach (TweenConfig.FloatProperty propertyConfig in _config.floatProperties)
		{
			PropertyTween propertyTween = new PropertyTween();
			propertyTween.config = propertyConfig;
			FindMember(target.GetType(), propertyConfig.name, out propertyTween.property, out propertyTween.field);
			if (propertyTween.property == null && propertyTween.field == null)
			{
				throw new ArgumentException("GoKit: " + target.GetType().Name + " has no float property or field named \"" + propertyConfig.name + "\"");
			}
			_properties.Add(propertyTween);
		}
	}

	// The most derived declaration wins, so a property hidden with 'new' is the one tweened.
	private static void FindMember(Type type, string name, out PropertyInfo property, out FieldInfo field)
	{
		BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type each = type; each != null; each = each.BaseType)
		{
			PropertyInfo candidateProperty = each.GetProperty(name, flags);
			if (candidateProperty != null && candidateProperty.PropertyType == typeof(float) && candidateProperty.CanRead && candidateProperty.CanWrite)
			{
				property = candidateProperty;
				field = null;
				return;
			}
			FieldInfo candidateField = each.GetField(name, flags);
			if (candidateField != null && candidateField.FieldType == typeof(float))
			{
				property = null;
				field = candidateField;
				return;
			}
		}
		property = null;
		field = null;
	}

	internal object target
	{
		get { return _target; }
	}

	internal bool isComplete
	{
		get { return _isComplete; }
	}

	internal bool isStarted
	{
		get { return _isStarted; }
	}

	internal bool SharesPropertyWith(Tween other)
	{
		return _properties.Exists(mine => other._properties.Exists(theirs => theirs.config.name == mine.config.name));
	}

	private float GetValue(PropertyTween propertyTween)
	{
		return propertyTween.property != null ? (float)propertyTween.property.GetValue(_target) : (float)propertyTween.field.GetValue(_target);
	}

	private void SetValue(PropertyTween propertyTween, float value)
	{
		if (propertyTween.property != null)
		{
			propertyTween.property.SetValue(_target, value);
		}
		else
		{
			propertyTween.field.SetValue(_target, value);
		}
	}

	// Returns true on the tick the tween starts (its delay is over).
	internal bool Tick(float deltaTime)
	{
		if (_isComplete)
		{
			return false;
		}
		_elapsed += deltaTime;
		if (_elapsed < _config.delay)
		{
			return false;
		}
		bool startedNow = false;
		if (!_isStarted)
		{
			_isStarted = true;
			startedNow = true;
			foreach (PropertyTween propertyTween in _properties)
			{
				propertyTween.startValue = GetValue(propertyTween);
				propertyTween.endValue = propertyTween.config.isRelative ? propertyTween.startValue + propertyTween.config.endValue : propertyTween.config.endValue;
			}
		}
		float progress = _duration > 0 ? Math.Min(1f, (_elapsed - _config.delay) / _duration) : 1f;
		float eased = progress >= 1f ? 1f : Ease(_config.easeType, progress);
		foreach (PropertyTween propertyTween in _properties)
		{
			SetValue(propertyTween, propertyTween.startValue + (propertyTween.endValue - propertyTween.startValue) * eased);
		}
		if (progress >= 1f)
		{
			_isComplete = true;
			if (_config.removesTargetWhenComplete && _target is FNode)
			{
				((FNode)_target).RemoveFromContainer();
			}
		}
		return startedNow;
	}

	internal void Kill()
	{
		_isComplete = true;
	}

	private static float Ease(EaseType easeType, float t)
	{
		switch (easeType)
		{
			case EaseType.BackOut:
				const float overshoot = 1.70158f;
				float u = t - 1;
				return u * u * ((overshoot + 1) * u + overshoot) + 1;
			// Every ease type except BackOut is linear in this stub, whereas GoKit gives each ease
			// type its own curve.
			default:
				return t;
		}
	}
}
