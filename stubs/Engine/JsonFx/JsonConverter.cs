// Stand-in for JsonFx's JsonConverter (JsonFx.Json): a Newtonsoft.Json converter, so a subclass overrides CanConvert/ReadJson/WriteJson.
namespace JsonFx.Json
{
	public abstract class JsonConverter : Newtonsoft.Json.JsonConverter
	{
	}
}
