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
			_output.Append(JsonConvert.SerializeObject(value, _settings.newtonsoft));
		}
	}
}
