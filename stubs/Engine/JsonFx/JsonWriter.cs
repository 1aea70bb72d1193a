// Stand-in for JsonFx's JsonWriter (JsonFx.Json): hands the work to Newtonsoft.Json.
using System.Text;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		private StringBuilder _output;
		private JsonWriterSettings _settings;

		public JsonWriter(StringBuilder output, JsonWriterSettings settings)
		{
			_output = output;
			_settings = settings;
		}

		public void Write(object value)
		{
			JsonSerializerSettings settings = _settings != null ? _settings.ToNewtonsoft() : JsonNewtonsoft.Settings(null);
			_output.Append(JsonConvert.SerializeObject(value, settings));
		}
	}
}
