// Stand-in for the GoKit tween library's TweenConfig: what a tween changes, its delay and its easing.
using System.Collections.Generic;

public class TweenConfig
{
	internal class FloatProperty
	{
		internal string name;
		internal float endValue;
		internal bool isRelative;
	}

	internal List<FloatProperty> floatProperties = new List<FloatProperty>();
	internal float delay = 0;
	internal EaseType easeType = EaseType.Linear;
	internal bool removesTargetWhenComplete = false;

	// Tweens the named float property or field to endValue, or by endValue when isRelative.
	public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		FloatProperty property = new FloatProperty();
		property.name = propertyName;
		property.endValue = endValue;
		property.isRelative = isRelative;
		floatProperties.Add(property);
		return this;
	}

	public TweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public TweenConfig setEaseType(EaseType type)
	{
		easeType = type;
		return this;
	}
}
